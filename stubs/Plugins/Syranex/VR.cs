// Stand-in for the Syranex VR SDK: VRCamera, VR_canvasUIcontroller and the gaze input module
// VRInputModule (which src/VRInputExtensions.cs extends). The gaze looks from the centre of the
// screen; what lies there is what the EventSystem reports (EventSystem.GazeTarget, set by the host).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The root of the VR camera rig; rotationY is the yaw the game has added.</summary>
public class VRCamera : MonoBehaviour
{
    public float rotationY;
}

/// <summary>Holds the SDK's default images for the gaze progress bar and the pointer.</summary>
public class VR_canvasUIcontroller : MonoBehaviour
{
    public Sprite defaultProgressBarTex;
    public Texture defaultPointerTex;
}

/// <summary>
/// Gaze input: each frame it looks from the centre of the screen, sends enter and exit, and presses
/// what can be clicked when the submit button goes down or after timeToLookPress seconds of gaze.
/// </summary>
public class VRInputModule : BaseInputModule
{
    public string submitButtonName = "Submit";
    public float timeToLookPress = 2f;
    public Sprite circleProgressBarSprite;
    public Texture vrPointerTexture;

    protected RectTransform cursor;
    protected GameObject currentLook;
    protected GameObject lastActiveButton;
    protected float lookTimer;
    protected Image circleProgressBar;

    private PointerEventData lookData;
    private readonly List<RaycastResult> raycastResults = new List<RaycastResult>();

    /// <summary>Starts the gaze afresh: nothing looked at, no cursor, no progress bar.</summary>
    public void Init()
    {
        cursor = null;
        currentLook = null;
        lastActiveButton = null;
        circleProgressBar = null;
        lookTimer = Time.realtimeSinceStartup;
        lookData = null;
    }

    public void SetProgressBarTexture(Sprite sprite) { circleProgressBarSprite = sprite; }

    public void SetVRpointerTexture(Texture texture) { vrPointerTexture = texture; }

    /// <summary>Sends OnUpdateSelected to the selected object; true when a handler used the event.</summary>
    protected bool SendUpdateEventToSelectedObject()
    {
        var system = eventSystem;
        if (system == null || system.currentSelectedGameObject == null) return false;
        var data = new BaseEventData(system);
        ExecuteEvents.Execute(system.currentSelectedGameObject, data, ExecuteEvents.updateSelectedHandler);
        return data.used;
    }

    /// <summary>
    /// The pointer at the centre of the screen with what lies under it (pointerCurrentRaycast;
    /// its gameObject is null when nothing does). Null only when there is no EventSystem to ask.
    /// The same data object is kept from frame to frame, so enter and exit can be tracked.
    /// </summary>
    protected PointerEventData GetLookPointerEventData()
    {
        var system = eventSystem;
        if (system == null) return null;
        if (lookData == null) lookData = new PointerEventData(system);
        lookData.Reset();
        lookData.position = new Vector2(Screen.width / 2f, Screen.height / 2f);
        system.RaycastAll(lookData, raycastResults);
        lookData.pointerCurrentRaycast = raycastResults.Count > 0 ? raycastResults[0] : default(RaycastResult);
        raycastResults.Clear();
        lookData.enterEventCamera = EventCamera(lookData.pointerCurrentRaycast.gameObject);
        return lookData;
    }

    // The world camera of the looked-at object's canvas, else the main camera, else any camera.
    private Camera EventCamera(GameObject target)
    {
        var canvasObject = target == null ? null : GetCanvasOfUI(target);
        var canvas = canvasObject == null ? null : canvasObject.GetComponent<Canvas>();
        if (canvas != null && canvas.worldCamera != null) return canvas.worldCamera;
        var main = Camera.main;
        return main != null ? main : FindObjectOfType<Camera>();
    }

    /// <summary>Nothing stays selected.</summary>
    protected void ClearSelection()
    {
        var system = eventSystem;
        if (system != null && system.currentSelectedGameObject != null) system.SetSelectedGameObject(null);
    }

    /// <summary>Puts the cursor where the gaze meets the looked-at rectangle, facing as it does; hides it otherwise.</summary>
    protected void UpdateCursor(PointerEventData lookData)
    {
        if (cursor == null) return;
        var target = lookData.pointerCurrentRaycast.gameObject;
        var rect = target == null ? null : target.GetComponent<RectTransform>();
        Vector3 worldPoint;
        if (rect != null && RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, lookData.position, lookData.enterEventCamera, out worldPoint))
        {
            cursor.gameObject.SetActive(true);
            cursor.position = worldPoint;
            cursor.rotation = rect.rotation;
        }
        else
        {
            cursor.gameObject.SetActive(false);
        }
    }

    /// <summary>The GameObject of the nearest Canvas at or above the UI object, or null.</summary>
    protected GameObject GetCanvasOfUI(GameObject ui)
    {
        for (var t = ui == null ? null : ui.transform; t != null; t = t.parent)
            if (t.GetComponent<Canvas>() != null) return t.gameObject;
        return null;
    }

    /// <summary>A press and release on the looked-at object: pointer down, up and click, as a mouse click does.</summary>
    protected void SimulatePress()
    {
        if (currentLook == null) return;
        if (lookData == null) lookData = new PointerEventData(eventSystem);
        var data = lookData;
        data.pressPosition = data.position;
        data.pointerPressRaycast = data.pointerCurrentRaycast;
        data.eligibleForClick = true;
        var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentLook);
        var pressed = ExecuteEvents.ExecuteHierarchy(currentLook, data, ExecuteEvents.pointerDownHandler);
        data.pointerPress = pressed != null ? pressed : clickHandler;
        data.rawPointerPress = currentLook;

        ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
        if (clickHandler != null && data.pointerPress == clickHandler && data.eligibleForClick)
            ExecuteEvents.Execute(clickHandler, data, ExecuteEvents.pointerClickHandler);

        data.eligibleForClick = false;
        data.pointerPress = null;
        data.rawPointerPress = null;
    }

    /// <summary>
    /// The plain gaze: enter and exit, the cursor, and a press on what can be clicked when the
    /// submit button goes down or when the gaze has rested on it for timeToLookPress seconds.
    /// </summary>
    public override void Process()
    {
        SendUpdateEventToSelectedObject();
        var data = GetLookPointerEventData();
        if (data == null) return;

        currentLook = data.pointerCurrentRaycast.gameObject;
        if (currentLook == null) ClearSelection();
        HandlePointerExitAndEnter(data, currentLook);
        UpdateCursor(data);

        var clickable = currentLook == null ? null : ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentLook);
        if (clickable == null)
        {
            lastActiveButton = null;
            if (circleProgressBar != null) circleProgressBar.gameObject.SetActive(false);
            if (currentLook == null) return;
        }

        float now = Time.realtimeSinceStartup;
        if (Input.GetButtonDown(submitButtonName))
        {
            SimulatePress();
            lookTimer = now;
            return;
        }
        if (clickable == null) return;

        if (lastActiveButton != currentLook)
        {
            lastActiveButton = currentLook;
            lookTimer = now;
        }
        if (circleProgressBar != null)
        {
            circleProgressBar.gameObject.SetActive(true);
            circleProgressBar.fillAmount = (now - lookTimer) / timeToLookPress;
        }
        if (now - lookTimer > timeToLookPress)
        {
            SimulatePress();
            // The next press on the same object needs another full dwell.
            lookTimer = now;
        }
    }
}
