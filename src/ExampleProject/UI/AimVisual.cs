/*
 * Fades a child Image's alpha in and out with DaikonForge tweens to show or hide an aim marker,
 * and tracks progress in a four-value state so overlapping calls behave. ShowAim acts only from
 * Hiden or StartHide, and HideAim only from Shown or StartShow, so a repeated call in the same
 * direction is ignored. Each call stops the opposite tween before starting its own. Each new tween
 * starts from the current colour, so a reversal mid-fade continues from the alpha already reached.
 * Start must run first to find the Image and set Hiden.
 */
using ExampleProject.Data;
using UnityEngine;
using UnityEngine.UI;
using DaikonForge.Tween;

namespace ExampleProject.UI
{
    public class AimVisual : MonoBehaviour
    {
        public enum aimStates
        {
            StartShow,
            StartHide,
            Shown,
            Hiden
        }

        public Image image;

        public aimStates currentState;
        /// <summary>
        /// Fixed length of every fade, so a reversal that starts from partial alpha still takes the
        /// full 0.3 seconds.
        /// </summary>
        private float showTime = 0.3f;
        private float hideTime = 0.3f;

        TweenBase start;
        TweenBase close;

        void Start()
        {
            image = GetComponentInChildren<Image>();
            currentState = aimStates.Hiden;
        }

        public void ShowAim()
        {
            if (currentState == aimStates.Hiden || currentState == aimStates.StartHide)
            {
                TriggerEvent.InterfaceButtonHover();
                if (image != null)
                {
                    currentState = aimStates.StartShow;
                    // Enabled before the tween so the fade-in shows from its first frame; only
                    // HideAim's completion disables it again.
                    image.enabled = true;

                    // Stopped, not fast-forwarded: the hide tween's completion would disable
                    // the image and set Hiden after this show.
                    if(close!=null)
                    {
                        close.Stop();
                    }
                    start = new Tween<Color>()
                    .SetStartValue(image.color)
                    .SetEndValue(new Color(image.color.r, image.color.g, image.color.b,1))
                    .SetDuration(showTime)
                    .OnExecute((t) =>
                    {
                        image.color = t;

                    })
                    .OnCompleted(delegate (TweenBase e)
                    {
                        currentState = aimStates.Shown;
                    })
                    .Play();
                }

            }
        }
        public void HideAim()
        {
            if (currentState == aimStates.Shown||currentState == aimStates.StartShow)
            {
                if (image != null)
                {
                    currentState = aimStates.StartHide;

                    if(start!=null)
                    {
                        // Stopping the show tween keeps its completion from setting Shown while
                        // this hide runs.
                        start.Stop();
                    }
                    close = new Tween<Color>()
                      .SetStartValue(image.color)
                      .SetEndValue(new Color(image.color.r, image.color.g, image.color.b, 0))
                      .SetDuration(hideTime)
                      .OnExecute((t) => {
                          image.color = t; })
                       .OnCompleted(delegate (TweenBase e)
                       {
                           image.enabled = false;
                           currentState = aimStates.Hiden;
                       })
                      .Play();
                }
            }
        }
    }
}
