// Stand-in for the DaikonForge Tween library: tweens of float, Vector3 and Color run by the frame loop,
// the easing functions the game uses, and the Transform extensions (TweenScale, TweenPosition).
using System;
using System.Collections.Generic;
using DaikonForge.Tween;
using UnityEngine;

namespace DaikonForge.Tween
{
    public delegate void TweenCallback(TweenBase sender);

    public delegate void TweenAssignmentCallback<T>(T value);

    public delegate float TweenEasingCallback(float time);

    /// <summary>
    /// A tween in game time: Play applies the start value at once, waits the delay, then each frame
    /// applies the eased value; at the end it applies the end value and calls OnCompleted.
    /// </summary>
    public abstract class TweenBase
    {
        internal float duration = 1f;
        internal float delay;
        internal TweenEasingCallback easing = TweenEasingFunctions.Linear;
        /// <summary>The object the tween animates, if known: the tween stops when it is destroyed.</summary>
        internal UnityEngine.Object target;
        private TweenCallback completed;
        private float startTime;

        public bool IsPlaying { get; private set; }

        public virtual TweenBase Play()
        {
            startTime = Time.time;
            IsPlaying = true;
            Apply(0f);
            TweenManager.Register(this);
            return this;
        }

        /// <summary>Stops where it is, without the end value or OnCompleted.</summary>
        public void Stop()
        {
            IsPlaying = false;
        }

        /// <summary>A playing tween jumps to its end value and completes; otherwise nothing happens.</summary>
        public void FastForward()
        {
            if (IsPlaying && !TargetGone()) Finish();
        }

        public TweenBase OnCompleted(TweenCallback callback)
        {
            completed = callback;
            return this;
        }

        internal void Advance()
        {
            if (TargetGone()) return;
            float elapsed = Time.time - startTime - delay;
            if (elapsed < 0f) return;
            if (elapsed >= duration) Finish();
            else Apply(easing(elapsed / duration));
        }

        private bool TargetGone()
        {
            if (ReferenceEquals(target, null) || target) return false;
            IsPlaying = false;
            return true;
        }

        private void Finish()
        {
            IsPlaying = false;
            Apply(1f);
            completed?.Invoke(this);
        }

        /// <summary>Applies the value at the eased time: 0 is the start value, 1 the end value.</summary>
        protected abstract void Apply(float easedTime);
    }

    public class Tween<T> : TweenBase
    {
        private static readonly Func<T, T, float, T> lerp = PickLerp();
        private T startValue;
        private T endValue;
        private TweenAssignmentCallback<T> execute;

        public Tween()
        {
            if (lerp == null) throw new NotSupportedException("No interpolator for " + typeof(T).Name);
        }

        public Tween<T> SetStartValue(T value)
        {
            startValue = value;
            return this;
        }

        public Tween<T> SetEndValue(T value)
        {
            endValue = value;
            return this;
        }

        public Tween<T> SetDuration(float seconds)
        {
            duration = seconds;
            return this;
        }

        public Tween<T> SetDelay(float seconds)
        {
            delay = seconds;
            return this;
        }

        public Tween<T> SetEasing(TweenEasingCallback easingFunction)
        {
            easing = easingFunction ?? TweenEasingFunctions.Linear;
            return this;
        }

        public Tween<T> OnExecute(TweenAssignmentCallback<T> callback)
        {
            execute = callback;
            return this;
        }

        public new Tween<T> Play()
        {
            base.Play();
            return this;
        }

        protected override void Apply(float easedTime)
        {
            var value = easedTime == 0f ? startValue : easedTime == 1f ? endValue : lerp(startValue, endValue, easedTime);
            execute?.Invoke(value);
        }

        // Unclamped, so easings that overshoot (EaseOutBack) go past the end value.
        private static Func<T, T, float, T> PickLerp()
        {
            object f = null;
            if (typeof(T) == typeof(float))
                f = new Func<float, float, float, float>((a, b, t) => a + (b - a) * t);
            else if (typeof(T) == typeof(Vector3))
                f = new Func<Vector3, Vector3, float, Vector3>((a, b, t) =>
                    new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t));
            else if (typeof(T) == typeof(Color))
                f = new Func<Color, Color, float, Color>((a, b, t) =>
                    new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t));
            return (Func<T, T, float, T>)f;
        }
    }

    /// <summary>Easing functions: time 0..1 in, progress out (0 at the start, 1 at the end).</summary>
    public static class TweenEasingFunctions
    {
        public static float Linear(float t)
        {
            return t;
        }

        /// <summary>Ease-out bounce: reaches 1 first at t = 1/2.75, then bounces back three times, smaller each time.</summary>
        public static float Bounce(float t)
        {
            const float k = 7.5625f, d = 2.75f;
            if (t < 1f / d) return k * t * t;
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return k * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return k * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return k * t * t + 0.984375f;
        }

        /// <summary>Ease-out back: overshoots the end by about 10 % and settles back on it.</summary>
        public static float EaseOutBack(float t)
        {
            const float s = 1.70158f;
            t -= 1f;
            return t * t * ((s + 1f) * t + s) + 1f;
        }
    }

    /// <summary>Advances the playing tweens each frame; made on demand on a kept object, and again after it is destroyed.</summary>
    internal sealed class TweenManager : MonoBehaviour
    {
        private static TweenManager instance;
        private readonly List<TweenBase> tweens = new List<TweenBase>();

        internal static void Register(TweenBase tween)
        {
            if (!instance)
            {
                var go = new GameObject("DaikonForge.TweenManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenManager>();
            }
            if (!instance.tweens.Contains(tween)) instance.tweens.Add(tween);
        }

        private void Update()
        {
            foreach (var tween in tweens.ToArray())
            {
                if (!tween.IsPlaying) continue;
                try
                {
                    tween.Advance();
                }
                catch (Exception e)
                {
                    tween.Stop();
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => !t.IsPlaying);
        }
    }
}

/// <summary>Tweens of a Transform: start and end are its current value, duration 1 s, and it stops if the Transform is destroyed.</summary>
public static class TweenTransformExtensions
{
    public static Tween<Vector3> TweenScale(this Transform transform)
    {
        return Bind(transform, transform.localScale, v => transform.localScale = v);
    }

    public static Tween<Vector3> TweenPosition(this Transform transform)
    {
        return TweenPosition(transform, false);
    }

    public static Tween<Vector3> TweenPosition(this Transform transform, bool useLocalPosition)
    {
        if (useLocalPosition) return Bind(transform, transform.localPosition, v => transform.localPosition = v);
        return Bind(transform, transform.position, v => transform.position = v);
    }

    private static Tween<Vector3> Bind(Transform transform, Vector3 current, TweenAssignmentCallback<Vector3> assign)
    {
        var tween = new Tween<Vector3>().SetStartValue(current).SetEndValue(current).SetDuration(1f).OnExecute(assign);
        tween.target = transform;
        return tween;
    }
}
