/*
 * Adds a hold-to-fill behaviour to a SimpleButtonView: while held, a timer advances in 0.03-second
 * steps and drives the fill image, and reaching time fires the stored callback. StartButton sets
 * the direction to +1 and starts the self-restarting coroutine if none is running. StopButton sets
 * the direction to -2 so the fill drains twice as fast, or resets everything at once when
 * StopImmidiately is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using ExampleProject.Data;

namespace ExampleProject.UI
{

    public class FillImageButton : SimpleButtonView
    {
        Action callBack;
        private float vector;
        private float timer;
        public bool StopImmidiately;
        private Coroutine loop;

        public float time = 1.5f;

        public void StartButton(Action _callBack)
        {
            if (!OFF)
            {

                if (FillImage == null && FillImageButtonObject != null)
                {
                    FillImage = FillImageButtonObject.GetComponent<Image>();
                }
                if (loop == null)
                {
                    loop = StartCoroutine(FillBarLoop());
                }
                callBack = _callBack;
                vector = 1;
            }
        }
        public void StopButton()
        {
            ViewStopCallBack();
            // Example with time 1.5: a fill stopped at 0.9 drains 0.06 per step and empties in 15
            // steps, where filling to 0.9 took 30.
            vector = -2;
            if (StopImmidiately)
            {
                stopImmidiately();
            }
        }

        void stopImmidiately()
        {
            timer = 0;
            if (FillImage != null)
            {
                FillImage.fillAmount = 0;
            }
            if (loop != null)
            {
                StopCoroutine(loop);
            }
            loop = null;
        }
        IEnumerator FillBarLoop()
        {
            yield return new WaitForSeconds(0.03f);       
            timer += 0.03f * vector;
            // Once the timer reaches time, the callback runs, the timer resets to 0 and no new
            // coroutine is started, so the callback fires once per StartButton.
            if (timer >= time)
            {
                callBack();
                timer = 0;
                loop = null;
            }

            if (timer <= 0)
            {
                timer = 0;
                loop = null;
            }

            // Each pass starts a fresh coroutine instead of looping, and keeps loop pointing at
            // the live one so stopImmidiately can stop it.
            if (timer > 0 && timer < time)
            {
                loop = StartCoroutine(FillBarLoop());
            }
            if (FillImage != null)
            {
                FillImage.fillAmount = timer / time;
            }
        }
    }
}
