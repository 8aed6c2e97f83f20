using System;
using UnityEngine;

namespace ExampleProject.Misc
{
    /// <summary>
    /// A camera teleport: the view fades out, the camera is moved at the darkest moment, then the
    /// view fades back in and the teleport reports that it is done.
    /// </summary>
    internal class CameraTeleportController
    {
        private const float fadeTime = 0.25f;

        private readonly Action onTeleport;
        private readonly Action onDone;
        private float time;
        private bool teleported;
        private bool done;

        internal CameraTeleportController(Action onTeleport, Action onDone)
        {
            this.onTeleport = onTeleport;
            this.onDone = onDone;
        }

        /// <summary>
        /// How dark the view is, 0 to 1.
        /// </summary>
        private float Darkness
        {
            get { return 1f - Mathf.Abs(time - fadeTime) / fadeTime; }
        }

        internal void Update(float deltaTime)
        {
            if (done)
                return;
            time += deltaTime;
            if (!teleported && time >= fadeTime)
            {
                teleported = true;
                onTeleport();
            }
            if (time >= 2f * fadeTime)
            {
                done = true;
                onDone();
            }
        }

        /// <summary>
        /// Draws the fade over the whole screen.
        /// </summary>
        internal void TimeToDraw()
        {
            GUI.color = new Color(0f, 0f, 0f, Mathf.Clamp01(Darkness));
            GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), Texture2D.whiteTexture);
        }
    }
}
