// Stand-in for DOTween 1.x (DG.Tweening): the static DOTween entry point, the Tween/Tweener classes and
// the Ease/RotateMode/AxisConstraint enums. Tweens advance every engine frame through a hidden driver
// object (scaled or, with SetUpdate(true), unscaled time), write their value through the setter and end
// with OnComplete.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T pNewValue);

    // The hidden MonoBehaviour that advances every tween each frame.
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Advance();
        }
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        /// <summary>
        /// Only three eases exist in this stub, while DOTween's Ease enum has many more.
        /// </summary>
        Linear, OutQuad, InOutBack
    }

    public enum RotateMode
    {
        Fast, LocalAxisAdd
    }

    [System.Flags]
    public enum AxisConstraint
    {
        /// <summary>
        /// Only None and Y are defined in this stub, while DOTween's AxisConstraint also has X, Z
        /// and W.
        /// </summary>
        None = 0, Y = 4
    }

    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        public static bool defaultAutoKill = true;
        public static bool useSafeMode = true;

        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent driver;
        private static bool initialized;

        /// <summary>
        /// recycleAllByDefault is ignored in this stub, which keeps no tween pool, unlike DOTween,
        /// where it makes tweens recyclable. This Init also returns nothing, where DOTween's
        /// returns a settings object.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null)
        {
            if (useSafeMode.HasValue)
            {
                DOTween.useSafeMode = useSafeMode.Value;
            }
            initialized = true;
            EnsureDriver();
        }

        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
        {
            if (tweens.Capacity < tweenersCapacity + sequencesCapacity)
            {
                tweens.Capacity = tweenersCapacity + sequencesCapacity;
            }
        }

        /// <summary>Kills every active tween and returns how many were killed.</summary>
        public static int Kill()
        {
            var all = new List<Tween>(tweens);
            foreach (Tween t in all)
            {
                t.active = false;
            }
            tweens.Clear();
            return all.Count;
        }

        /// <summary>Tweens a virtual float from startValue to endValue, handing each value to the setter.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Add(new FloatTweener(setter, startValue, endValue), duration);
        }

        internal static T Add<T>(T t, float duration) where T : Tween
        {
            if (!initialized)
            {
                Init();
            }
            EnsureDriver();
            t.duration = duration;
            t.ease = defaultEaseType;
            t.autoKill = defaultAutoKill;
            tweens.Add(t);
            return t;
        }

        internal static void Revive(Tween t)
        {
            if (!t.active)
            {
                t.active = true;
                tweens.Add(t);
            }
        }

        private static void EnsureDriver()
        {
            if (driver == null)
            {
                // A destroyed driver (engine reset) leaves stale tweens behind: drop them.
                if (!ReferenceEquals(driver, null))
                {
                    tweens.Clear();
                }
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
        }

        internal static void Advance()
        {
            if (tweens.Count == 0)
            {
                return;
            }
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active)
                {
                    continue;
                }
                float dt = t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                try
                {
                    t.Step(dt);
                }
                catch (System.Exception e)
                {
                    if (!useSafeMode)
                    {
                        throw;
                    }
                    Debug.LogException(e);
                    t.active = false;
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s2 = 1.70158f * 1.525f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutBack:
                    {
                        float u = t * 2f;
                        if (u < 1f)
                        {
                            return 0.5f * (u * u * ((s2 + 1f) * u - s2));
                        }
                        u -= 2f;
                        return 0.5f * (u * u * ((s2 + 1f) * u + s2) + 2f);
                    }
                default: return 1f - (1f - t) * (1f - t); // OutQuad, DOTween's default
            }
        }
    }

    /// <summary>A running tween: delay, duration, ease, time mode and completion callback.</summary>
    public abstract class Tween
    {
        public float duration;
        public float delay;
        public Ease ease;
        public bool isIndependentUpdate;
        public bool isSpeedBased;
        public bool autoKill = true;
        public TweenCallback onComplete;
        internal bool active = true;
        internal bool started;
        internal bool completed;
        internal float elapsedDelay;
        internal float elapsed;
        internal float speed;

        internal void Step(float dt)
        {
            if (completed)
            {
                return;
            }
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay)
                {
                    return;
                }
                dt = elapsedDelay - delay;
            }
            if (!started)
            {
                Begin();
            }
            elapsed += dt;
            if (elapsed >= duration)
            {
                Complete();
                return;
            }
            Apply(DOTween.Evaluate(ease, duration > 0f ? elapsed / duration : 1f));
        }

        internal void Begin()
        {
            started = true;
            Startup();
            if (isSpeedBased)
            {
                // The duration given was a speed (units or degrees per second).
                speed = duration;
                duration = speed > 0f ? Distance() / speed : 0f;
            }
        }

        internal void Complete()
        {
            if (completed)
            {
                return;
            }
            if (!started)
            {
                Begin();
            }
            elapsed = duration;
            completed = true;
            Apply(1f);
            if (autoKill)
            {
                active = false;
            }
            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>Captures the start value when the tween actually starts.</summary>
        protected abstract void Startup();
        /// <summary>Sets the tweened value at eased position t (0..1).</summary>
        protected abstract void Apply(float t);
        /// <summary>Distance from start to end, for speed-based tweens.</summary>
        protected virtual float Distance()
        {
            return 1f;
        }
    }

    public abstract class Tweener : Tween
    {
        /// <summary>DOTween's SetEase extension, a method here so that files that don't import DG.Tweening reach it too.</summary>
        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>Changes the end value (and optionally duration); snapStartValue restarts from the current value.</summary>
        public Tweener ChangeEndValue(object newEndValue, float newDuration = -1f, bool snapStartValue = false)
        {
            // Without snapStartValue this stub rewinds only a completed tween and lets a running
            // one go on from its elapsed time, unlike DOTween, which rewinds the tweener on every
            // ChangeEndValue.
            SetEndValue(newEndValue);
            if (newDuration > 0f)
            {
                if (isSpeedBased && started)
                {
                    speed = newDuration;
                }
                else
                {
                    duration = newDuration;
                }
            }
            if (snapStartValue || completed)
            {
                elapsed = 0f;
                completed = false;
                if (started)
                {
                    Startup();
                    if (isSpeedBased)
                    {
                        duration = speed > 0f ? Distance() / speed : 0f;
                    }
                }
                DOTween.Revive(this);
            }
            return this;
        }

        protected abstract void SetEndValue(object value);
    }

    internal sealed class FloatTweener : Tweener
    {
        private readonly DOSetter<float> setter;
        private readonly float from;
        private float to;

        public FloatTweener(DOSetter<float> setter, float from, float to)
        {
            this.setter = setter;
            this.from = from;
            this.to = to;
        }

        protected override void Startup()
        {
        }

        protected override void Apply(float t)
        {
            setter(from + (to - from) * t);
        }

        protected override float Distance()
        {
            return Mathf.Abs(to - from);
        }

        protected override void SetEndValue(object value)
        {
            to = System.Convert.ToSingle(value);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            // This stub changes the delay at any time, while DOTween ignores SetDelay once the
            // tween has started.
            t.delay = delay;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            if (!t.started)
            {
                t.isSpeedBased = isSpeedBased;
            }
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            // autoKill can also be changed after start in this stub, while DOTween ignores
            // SetAutoKill on a tween that has already started.
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
