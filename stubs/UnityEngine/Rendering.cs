// Stand-in for what Unity only draws or sounds: Camera, Sprite, Texture, Material, AudioClip,
// AudioSource, Animator, ParticleSystem (they keep their values and draw nothing), and
// UnityEngine.Serialization.FormerlySerializedAsAttribute.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public float depth { get; set; }

        /// <summary>The vertical field of view in degrees.</summary>
        public float fieldOfView { get; set; } = 60f;

        /// <summary>The first enabled camera tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>()
                    .FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
            }
        }

        /// <summary>A ray from the camera's position through a screen point (pixels, origin bottom left).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            var local = new Vector3(
                (position.x / Screen.width * 2f - 1f) * halfWidth,
                (position.y / Screen.height * 2f - 1f) * halfHeight,
                1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    /// <summary>A blank placeholder image. The public constructor and the rect setter are the stand-in's, for the host.</summary>
    public class Sprite : Object
    {
        public Rect rect { get; set; } = new Rect(0f, 0f, 100f, 100f);
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public static Texture2D whiteTexture { get; } = new Texture2D { name = "white" };
    }

    /// <summary>Immediate-mode drawing: keeps the colour it is given and draws nothing.</summary>
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
        /// <summary>Seconds. Settable in the stand-in, so the host can give a clip its length.</summary>
        public float length { get; set; } = 1f;
    }

    public enum AudioRolloffMode { Logarithmic, Linear }

    /// <summary>Plays nothing: Play writes one log line naming the clip; isPlaying lasts the clip's length (or until disabled, when looping).</summary>
    public class AudioSource : Behaviour
    {
        [NonSerialized] private bool playing;
        [NonSerialized] private float startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float maxDistance { get; set; } = 500f;
        public float dopplerLevel { get; set; } = 1f;
        public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;
        public float spatialBlend { get; set; }

        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null || !isActiveAndEnabled) return false;
                return loop || Time.time < startTime + clip.length;
            }
        }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            startTime = Time.time;
            Debug.Log("[audio] " + clip.name);
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>Stand-in member, not Unity's: the last trigger set, so play can be followed.</summary>
        [field: NonSerialized]
        public string LastTrigger { get; private set; }

        public void SetTrigger(string name) { LastTrigger = name; }
    }

    /// <summary>isPlaying is true from Play on.</summary>
    public class ParticleSystem : Component
    {
        [field: NonSerialized]
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
