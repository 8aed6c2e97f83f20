/*
 * Extends the VR gaze input module with a per-frame Process that takes the look pointer data,
 * forwards enter/exit and cursor updates to the base module, and turns a steady look at a button,
 * toggle or slider into a click. A click comes either from the submit button or from dwelling.
 * While the same control stays under the gaze, a horizontal fill bar on that control's canvas
 * grows from lookTimer until timeToLookPress has passed, and then SimulatePress fires. Looked-at
 * SimpleButtonView buttons that are OFF or Locked stop processing before any press. The bar and
 * the gaze pointer are found by name on the canvas or created there, and are dropped when the gaze
 * leaves.
 */
using System;
using UnityEngine;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VRInputExtensions : VRInputModule {
    public VRInputExtensions() {}

    /// <summary>
    /// Because of new, a call made through a VRInputModule reference reaches the base Init
    /// directly, not this method.
    /// </summary>
    public new void Init()
    {
        base.Init();
    }

    /// <summary>
    /// Turns off the VRInputExtensions component on this object while the center panel is shown.
    /// </summary>
    public void OnCenterPanelEnabled()
    {
        Debug.Log("Set VRInputExtensions disabled");
        this.gameObject.GetComponent<VRInputExtensions>().enabled = false;
    }

    /// <summary>
    /// Turns the VRInputExtensions component back on when the center panel is hidden.
    /// </summary>
    public void OnCenterPanelDisabled()
    {
        Debug.Log("Set VRInputExtensions enabled");
        this.gameObject.GetComponent<VRInputExtensions>().enabled = true;
    }

    /// <summary>
    /// Logs "True" for each of the two references that is unassigned.
    /// </summary>
    public void Test()
    {
        Debug.Log("circleProgressBar: " + (circleProgressBar == null));
        Debug.Log("circleProgressBarSprite: " + (circleProgressBarSprite == null));
    }

    public override void Process() {

        // The cursor is hidden while the look data is gathered, and is reactivated afterwards only
        // if it was active before.
        bool state = false;

        if (cursor != null) {
            state = cursor.gameObject.activeSelf;
            cursor.gameObject.SetActive(false);
        }

        SendUpdateEventToSelectedObject();

        // VRInput will always send mouse events from the center of
        // the screen. This works for Keyboard / Mouse, Gamepad and VR
        // input.
        PointerEventData lookData = GetLookPointerEventData();
        if (lookData == null)
            return;

        // This is getting the currently looked at object.
        currentLook = lookData.pointerCurrentRaycast.gameObject;

        if (state && cursor != null)
        {
            cursor.gameObject.SetActive(true);
        }


        // If we aren't interacting with and object - make sure everything is clear
        if (currentLook == null) {
            ClearSelection();
        }

        // Handel the enter and exit events on the World UI
        // This is only important if you are using a VR mode
        // on your device.
        HandlePointerExitAndEnter(lookData, currentLook);

        // Update the cursor so it reflects the state of the object we are looking at
        UpdateCursor(lookData);


        // do not activate progress bar for disable/lock buttons
        if (currentLook != null && currentLook.GetComponent<ExampleProject.UI.SimpleButtonView>()!= null) {
            // A looked-at SimpleButtonView that is OFF or Locked hides the canvas bar and returns
            // early, so neither submit nor dwell can press it. The next block applies the same
            // check to the parent.
            ExampleProject.UI.SimpleButtonView btn = currentLook.GetComponent<ExampleProject.UI.SimpleButtonView>();
            if (btn.OFF || btn.ButtonType == ExampleProject.UI.SimpleButtonView.ButtonTrialType.Locked)
            {
                GameObject currentCanvas = GetCanvasOfUI(currentLook);
                if (currentCanvas != null && currentCanvas.transform.FindChild("VRprogressBar") != null)
                    currentCanvas.transform.FindChild("VRprogressBar").gameObject.SetActive(false);
                return;
            }
        }

        if (currentLook != null && currentLook.transform.parent != null && currentLook.transform.parent.gameObject.GetComponent<ExampleProject.UI.SimpleButtonView>() != null)
        {
            ExampleProject.UI.SimpleButtonView btn = currentLook.transform.parent.gameObject.GetComponent<ExampleProject.UI.SimpleButtonView>();
            if (btn.OFF || btn.ButtonType == ExampleProject.UI.SimpleButtonView.ButtonTrialType.Locked)
            {
                GameObject currentCanvas = GetCanvasOfUI(currentLook);
                if (currentCanvas != null && currentCanvas.transform.FindChild("VRprogressBar") != null)
                    currentCanvas.transform.FindChild("VRprogressBar").gameObject.SetActive(false);
                return;
            }
        }


        // Handle input 
        if (Input.GetButtonDown(submitButtonName) && currentLook != null) {
            // A submit press counts only while something is under the gaze. Setting lookTimer
            // three intervals ahead keeps the dwell fill negative for that pause.
            SimulatePress();
            // The dwell starts over, as after a dwell click.
            lookTimer = Time.realtimeSinceStartup + timeToLookPress * 3f;
        }

        if (currentLook != null) {

            // The control qualifies when a Button sits on it or its parent, a Toggle or Slider
            // sits on its parent, a Toggle sits on its grandparent, or a Slider sits on its
            // grandparent and the object is not named "Handle".
            bool isButtonShouldActivate = false;
            GameObject currentCanvas = GetCanvasOfUI(currentLook);
            
            if (currentLook.transform.gameObject.GetComponent<Button>()!= null)
            {
                isButtonShouldActivate = true;
            }
            
            if (currentLook.transform.parent != null) {
                if (currentLook.transform.parent.gameObject.GetComponent<Button>() != null)
                {
                    isButtonShouldActivate = true;
                }
                if (currentLook.transform.parent.gameObject.GetComponent<Toggle>() != null)
                {
                    isButtonShouldActivate = true;
                }
                if (currentLook.transform.parent.gameObject.GetComponent<Slider>() != null)
                {
                    isButtonShouldActivate = true;
                }
                if (currentLook.transform.parent.parent != null) {
                    if (currentLook.transform.parent.parent.gameObject.GetComponent<Slider>() != null &&
                        currentLook.name != "Handle") {
                        isButtonShouldActivate = true;
                    }
                    if (currentLook.transform.parent.parent.gameObject.GetComponent<Toggle>() != null){
                        isButtonShouldActivate = true;
                    }
                }
            }


            if (isButtonShouldActivate == true)
            {
                // The same control as the last frame continues its dwell; a different control
                // restarts the dwell in the else branch.
                if (lastActiveButton == currentLook)
                {
                    if (circleProgressBar != null)
                    {
                        // The bar is placed at the gaze point projected into the hit rect and
                        // raised 0.35 units (subtracting a negative y), then rotated to match the
                        // rect. The fill is elapsed over timeToLookPress, e.g. 0.5 s of 2 s gives
                        // 0.25.
                        RectTransform rTransform = lookData.pointerCurrentRaycast.gameObject.GetComponent<RectTransform>();
                        Vector3 worldPosition;
                        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rTransform, lookData.position, lookData.enterEventCamera, out worldPosition))
                        {
                            circleProgressBar.transform.position = worldPosition - new Vector3(0f, -0.35f, 0f);
                            circleProgressBar.transform.rotation = rTransform.rotation;
                        }
                        circleProgressBar.fillAmount = (Time.realtimeSinceStartup - lookTimer) / timeToLookPress;

                    } else if (Time.realtimeSinceStartup - lookTimer > 0)
                    {
                        // The bar is built only once elapsed time turns positive, i.e. after any
                        // post-click pause. An existing VRprogressBar child of the canvas is
                        // reused.
                        if (currentCanvas.transform.FindChild("VRprogressBar") != null)
                        {
                            circleProgressBar = currentCanvas.transform.FindChild("VRprogressBar").gameObject.GetComponent<Image>();
                            circleProgressBar.fillAmount = 0f;
                            circleProgressBar.rectTransform.SetAsLastSibling();

                            // A non-interactable CanvasGroup that does not block raycasts keeps
                            // the bar from becoming the gaze target itself.
                            if (circleProgressBar.GetComponent<CanvasGroup>() == null)
                            {
                                CanvasGroup cg = circleProgressBar.gameObject.AddComponent<CanvasGroup>();
                                cg.interactable = false;
                                cg.blocksRaycasts = false;
                            }
                            circleProgressBar.gameObject.SetActive(true);
                        }
                        else
                        {
                            GameObject pb = new GameObject();
                            pb.name = "VRprogressBar";
                            circleProgressBar = pb.AddComponent<Image>();
                            circleProgressBar.rectTransform.SetParent(currentCanvas.transform);
                            pb.transform.localScale = Vector3.one;
                            // The bar's size is the sprite size times (width + height) × 0.0003 of
                            // the canvas, e.g. a 1920×1080 canvas gives 0.9.
                            var coef = (currentCanvas.GetComponent<RectTransform>().rect.width +
                                        currentCanvas.GetComponent<RectTransform>().rect.height)* 0.0003F;
                            circleProgressBar.sprite = circleProgressBarSprite;
                            if (circleProgressBarSprite != null)
                                circleProgressBar.GetComponent<RectTransform>().sizeDelta = circleProgressBarSprite.rect.size * coef;
                            circleProgressBar.type = Image.Type.Filled;
                            circleProgressBar.fillMethod = Image.FillMethod.Horizontal;
                            circleProgressBar.fillOrigin = 0;
                            circleProgressBar.fillAmount = 0f;
                            circleProgressBar.rectTransform.SetAsLastSibling();
                            if (circleProgressBar.GetComponent<CanvasGroup>() == null)
                            {
                                CanvasGroup cg = circleProgressBar.gameObject.AddComponent<CanvasGroup>();
                                cg.interactable = false;
                                cg.blocksRaycasts = false;
                            }
                            // Without a sprite, the bar is fully transparent.
                            if (circleProgressBar.sprite == null)
                            {
                                circleProgressBar.color = new Color(1f, 1f, 1f, 0f);
                            }

                        }
                    }
                    // Check will the button fire events
                    if (Time.realtimeSinceStartup - lookTimer > timeToLookPress)  {
                        // When the dwell completes, the bar is hidden and released before the
                        // press. With timeToLookPress 2, a look starting at t fires at t+2; the
                        // next dwell fires no sooner than 6 + 2 = 8 s later, because the fill
                        // stays negative for 6 s.
                        circleProgressBar.gameObject.SetActive(false);
                        circleProgressBar = null;
                        SimulatePress();
                        lookTimer = Time.realtimeSinceStartup + timeToLookPress * 3f; // There for nake a bigger drity pause between other buttons
                    }
                }
                else {
                    // A new control starts its dwell now, and any bar left from the previous
                    // control is dropped.
                    lastActiveButton = currentLook;
                    lookTimer = Time.realtimeSinceStartup;
                    if (circleProgressBar != null)
                    {
                        circleProgressBar.gameObject.SetActive(false);
                        circleProgressBar = null;
                    }
                    
                }
            }
            else {
                // When nothing activatable is under the gaze, the dwell state and the event
                // system's selection are cleared.
                lastActiveButton = null;
                if (circleProgressBar != null)
                {
                    circleProgressBar.gameObject.SetActive(false);
                    circleProgressBar = null;
                }
                // Laser tag something else - make sure the eventSystem doesn't think we are interacting with anything
                eventSystem.SetSelectedGameObject(null);
            }

            if (cursor == null)
            {
                // The cursor is taken from the canvas under the gaze, or created there as a square
                // of (width + height) × 0.015, e.g. 45 units for a 1920×1080 canvas.
                if (currentCanvas.transform.FindChild("VRpointer") != null) {

                    cursor = currentCanvas.transform.FindChild("VRpointer").gameObject.GetComponent<RectTransform>();
                    cursor.SetAsLastSibling();
                }
                else {
                    GameObject pointer = new GameObject();
                    pointer.name = "VRpointer";
                    RawImage i = pointer.AddComponent<RawImage>();
                    i.rectTransform.SetParent(currentCanvas.transform);
                    pointer.transform.localScale = Vector3.one;
                    var coef = (currentCanvas.GetComponent<RectTransform>().rect.width +
                                        currentCanvas.GetComponent<RectTransform>().rect.height) * 0.015F;
                    i.rectTransform.sizeDelta = Vector2.one * coef;
                    cursor = i.rectTransform;
                    cursor.SetAsLastSibling();
                    i.texture = vrPointerTexture;
                    // Without a pointer texture, the cursor is fully transparent.
                    if (i.texture == null)
                    {
                        i.color = new Color(1f, 1f, 1f, 0f);
                    }
                }

            }

        }
        else {
            // With nothing under the gaze, the cursor reference is dropped but its object is not
            // destroyed, so the next canvas looked at gets its own VRpointer lookup.
            lastActiveButton = null;
            if (circleProgressBar != null)
            {
                circleProgressBar.gameObject.SetActive(false);
                circleProgressBar = null;
            }
            // Laser tag something else - make sure the eventSystem doesn't think we are interacting with anything
            eventSystem.SetSelectedGameObject(null);
            cursor = null;
        }


    }
}
