// Stand-in for DOTween's Transform shortcuts (DOLookAt, DORotate, DOShakePosition): tweens that
// rotate or shake the transform each frame.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None)
        {
            return DOTween.Add(new LookAtTweener(target, towards, axisConstraint), duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Add(new RotateTweener(target, endValue, mode), duration);
        }

        /// <summary>
        /// Offsets here lie only in the local X-Y plane, because ShakeTweener turns Vector3.right
        /// about Z. DOTween's float-strength overload shakes on all three axes instead.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false)
        {
            return DOTween.Add(new ShakeTweener(target, strength, vibrato, randomness, snapping), duration);
        }
    }

    internal sealed class LookAtTweener : Tweener
    {
        private readonly Transform target;
        private readonly AxisConstraint constraint;
        private Vector3 towards;
        private Quaternion from;
        private Quaternion to;

        public LookAtTweener(Transform target, Vector3 towards, AxisConstraint constraint)
        {
            this.target = target;
            this.towards = towards;
            this.constraint = constraint;
        }

        protected override void Startup()
        {
            if (target == null)
            {
                return;
            }
            from = target.rotation;
            Vector3 dir = towards - target.position;
            if (dir.sqrMagnitude < 1e-8f)
            {
                to = from;
                return;
            }
            // Only the Y constraint is honoured below, so X and Z act like None in this stub.
            // DOTween applies those constraints too.
            Vector3 end = Quaternion.LookRotation(dir, Vector3.up).eulerAngles;
            Vector3 cur = from.eulerAngles;
            // The Y constraint keeps only the rotation around Y; the others stay as they are.
            if (constraint == AxisConstraint.Y) end = new Vector3(cur.x, end.y, cur.z);
            to = Quaternion.Euler(end);
        }

        protected override void Apply(float t)
        {
            if (target != null)
            {
                target.rotation = Quaternion.SlerpUnclamped(from, to, t);
            }
        }

        protected override float Distance()
        {
            return Quaternion.Angle(from, to);
        }

        protected override void SetEndValue(object value)
        {
            towards = (Vector3)value;
            if (started)
            {
                Quaternion keep = from;
                Startup();
                from = keep;
            }
        }
    }

    internal sealed class RotateTweener : Tweener
    {
        private readonly Transform target;
        private readonly RotateMode mode;
        private Vector3 end;
        private Quaternion from;

        public RotateTweener(Transform target, Vector3 end, RotateMode mode)
        {
            this.target = target;
            this.end = end;
            this.mode = mode;
        }

        protected override void Startup()
        {
            if (target == null)
            {
                return;
            }
            from = target.rotation;
        }

        protected override void Apply(float t)
        {
            if (target == null)
            {
                return;
            }
            // Only LocalAxisAdd adds rotation here. FastBeyond360 and WorldAxisAdd take the else
            // branch and turn to the absolute end rotation by the shortest path. DOTween instead
            // spins past 360 degrees for FastBeyond360 and adds around world axes for
            // WorldAxisAdd.
            if (mode == RotateMode.LocalAxisAdd)
            {
                target.rotation = from * Quaternion.Euler(end * t);
            }
            else
            {
                target.rotation = Quaternion.SlerpUnclamped(from, Quaternion.Euler(end), t);
            }
        }

        protected override float Distance()
        {
            return mode == RotateMode.Fast ? Quaternion.Angle(from, Quaternion.Euler(end)) : end.magnitude;
        }

        protected override void SetEndValue(object value)
        {
            end = (Vector3)value;
        }
    }

    internal sealed class ShakeTweener : Tweener
    {
        private readonly Transform target;
        private readonly float strength;
        private readonly int vibrato;
        private readonly float randomness;
        private readonly bool snapping;
        private readonly System.Random random = new System.Random();
        private Vector3 origin;
        private Vector3[] offsets;

        public ShakeTweener(Transform target, float strength, int vibrato, float randomness, bool snapping)
        {
            this.target = target;
            this.strength = strength;
            this.vibrato = vibrato;
            this.randomness = randomness;
            this.snapping = snapping;
        }

        protected override void Startup()
        {
            if (target == null)
            {
                return;
            }
            origin = target.localPosition;
            // vibrato shakes per second, each turning up to 'randomness' degrees from the last,
            // fading out to the original position.
            int count = Mathf.Max(1, Mathf.RoundToInt(vibrato * duration));
            offsets = new Vector3[count + 1];
            float angle = (float)random.NextDouble() * 360f;
            for (int i = 0; i < count; i++)
            {
                angle += 180f + ((float)random.NextDouble() * 2f - 1f) * randomness;
                Vector3 dir = Quaternion.Euler(0f, 0f, angle) * Vector3.right;
                float fade = 1f - (float)i / count;
                offsets[i] = dir * strength * fade;
            }
            offsets[count] = Vector3.zero;
        }

        protected override void Apply(float t)
        {
            if (target == null || offsets == null)
            {
                return;
            }
            float f = Mathf.Clamp01(t) * (offsets.Length - 1);
            int i = Mathf.Min((int)f, offsets.Length - 2);
            Vector3 p = origin + Vector3.Lerp(offsets[i], offsets[i + 1], f - i);
            if (snapping)
            {
                p = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
            }
            target.localPosition = p;
        }

        protected override void SetEndValue(object value)
        {
        }
    }
}
