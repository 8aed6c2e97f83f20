/*
 * Base button view that swaps between on and off sprites and, for Jump buttons, tweens the scale
 * up to 1.14 on press and back to 1.0 on release. While OFF is set, neither scale tween runs, and
 * FillImageButton's StartButton does nothing. Start records the Image's current sprite as onSprite
 * when none is assigned, finds the fill Image, resolves ButtonType, and applies the off look if
 * OFF was set in the editor.
 */
using UnityEngine.UI;
using DaikonForge.Tween;
using UnityEngine;

namespace ExampleProject.UI
{
    public class SimpleButtonView : MonoBehaviour
    {
        const float scaleRatio = 1.14f;
        const float duration = 0.3f;
        const float baseScale = 1.0f;
        public enum buttonCallBack { Jump, Null }
        public enum ButtonTrialType { Default, Trial, Locked }

        public buttonCallBack ButtonCallBack;

        public ButtonTrialType ButtonType;

        public GameObject FillImageButtonObject;
        protected Image FillImage;

        public Sprite offSprite;
        public Sprite onSprite;
        public bool OFF;
        private void Start()
        {
            // A Locked button stays Locked only while both SyranexTrial2 checks fail; every other
            // case, including a Trial button, becomes Default.
            if (ButtonType == ButtonTrialType.Locked&&!SyranexTrial2.instance.CheckIsPaid()&&!SyranexTrial2.instance.CheckIsMember())
            {
                ButtonType = ButtonTrialType.Locked;
            }
            else
                ButtonType = ButtonTrialType.Default;
            // Captured before SetOff can run below, so SetOn can later restore the sprite the
            // button started with.
            if (onSprite == null &&GetComponent <Image>()!=null)
            {
                onSprite = GetComponent<Image>().sprite;
            }
            if (FillImage == null && FillImageButtonObject != null)
            {
                FillImage = FillImageButtonObject.GetComponent<Image>();
            }
            if (OFF)
            {
                SetOff();
            }
        }
        public void SetOff()
        {
            OFF = true;
           
                if (gameObject.GetComponent<Image>() != null)
                {
                    if (offSprite != null)
                    {
                        gameObject.GetComponent<Image>().sprite = offSprite;
                    }
            }
        }

        public void SetOn()
        {

            OFF = false;

            if (gameObject.GetComponent<Image>() != null)
            {
                if (onSprite != null)
                {
                    gameObject.GetComponent<Image>().sprite = onSprite;
                }
            }
           
        }

        public void ViewCallBack()
        {
            if (!OFF)
            {
                if (ButtonCallBack == buttonCallBack.Jump)
                {
                    // Grows to 1.14 times over half of duration, 0.15 seconds; ViewStopCallBack
                    // returns to baseScale over the same time.
                    transform.TweenScale().SetEndValue((scaleRatio) * Vector3.one).SetDuration(duration * 0.5f).Play();
                }
            }
        }
        public void ViewStopCallBack()
        {
            if (!OFF)
            {
                if (ButtonCallBack == buttonCallBack.Jump)
                {
                    transform.TweenScale().SetEndValue((baseScale) * Vector3.one).SetDuration(duration * 0.5f).Play();
                }
            }
        }

    }
}
