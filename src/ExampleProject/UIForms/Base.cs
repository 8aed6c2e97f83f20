/*
 * Abstract base for UI forms that fades a CanvasGroup in or out and then runs a callback.
 * ShowPanel and HidePanel both go through one coroutine. It starts a DaikonForge tween on alpha,
 * then waits for the same duration rather than for the tween's completion before invoking the
 * callback. OnCloseRequest hides the panel by default and is virtual, so a form can change what
 * happens before its close callback runs.
 */
using DaikonForge.Tween;
using System;
using System.Collections;
using UnityEngine;

namespace ExampleProject.UIForms
{
    public abstract class Base : MonoBehaviour
    {
        private const string notVisibleTag = "NotVisible";

        public Canvas MainCanvas;
        public Enums.UIFormTypes FormType;
        public bool ShowInFrontOfEyes;
        public CanvasGroup canvasGroup;
        /// <summary>
        /// Applied as the uniform local scale in OnInstantiated, so one canvas unit becomes 0.025
        /// world units by default.
        /// </summary>
        public float localSizeScaler = 0.025f;
        private float hideTime = 0.3f;
        private float showTime = 0.3f;

        /// <summary>
        /// Called by the UI node once the form sits on the main canvas: scales it from canvas
        /// pixels to the world and hides the parts tagged NotVisible.
        /// </summary>
        public virtual void OnInstantiated()
        {
            transform.localScale = Vector3.one * localSizeScaler;
            foreach (var part in GetComponentsInChildren<Transform>(true))
            {
                if (part.tag == notVisibleTag)
                {
                    part.gameObject.SetActive(false);
                }
            }
        }

        public virtual void OnCloseRequest(Action onReadyToClose)
        {
            HidePanel(onReadyToClose);
        }
        
        public void HidePanel(Action closeAction)
        {
            StartCoroutine(ChangePanelVisible(closeAction, false, hideTime,false));
        }
        public void ShowPanel(Action startAction, bool RaycasterOn)
        {
            StartCoroutine(ChangePanelVisible(startAction, true, showTime, RaycasterOn));
        }

        IEnumerator ChangePanelVisible(Action afterAction, bool makeVisible, float time, bool RaycasterOn)
        {
            float alpha = makeVisible? 1: 0;

            // A show always starts from fully transparent, whatever alpha an earlier fade left.
            if (makeVisible)
            {
                canvasGroup.alpha = 0;
            }
            TweenBase tw = new Tween<float>()
                .SetStartValue(canvasGroup.alpha)
                .SetEndValue(alpha)
                .OnExecute((t) =>
                {
                    canvasGroup.alpha = t;
                })
                .SetDuration(time)
                .Play();

            // When hiding, raycasts are switched off at the start so the fading panel can't be
            // clicked. When showing, they are set only after the wait, so clicks reach the panel
            // only once it is fully shown.
            if (!makeVisible)
            {
                canvasGroup.blocksRaycasts = RaycasterOn;
            }

            yield return new WaitForSeconds(time);

            if (makeVisible)
            {
                canvasGroup.blocksRaycasts = RaycasterOn;
            }

            afterAction.Invoke();
        }
    }
}
