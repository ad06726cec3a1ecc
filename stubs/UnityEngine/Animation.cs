// Stand-in for Unity's legacy animation: Animation holds AnimationStates whose time runs with Time while playing
// (isPlaying until the clip's length has passed, unless looping); AnimationClip has a name and a length;
// AnimationCurve evaluates its keys with Hermite interpolation. Nothing moves on screen.

namespace UnityEngine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public enum WrapMode
    {
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public sealed class AnimationClip : Object
    {
        [SerializeField] internal float m_Length;
        public WrapMode wrapMode;

        public AnimationClip()
        {
        }

        internal AnimationClip(string name, float length)
        {
            this.name = name;
            m_Length = length;
        }

        public float length
        {
            // Set only through the internal constructor, whereas Unity works a clip's length out
            // from its curves.
            get { return m_Length; }
        }
    }

    public sealed class AnimationState
    {
        internal readonly Animation owner;
        private float baseTime;
        private float startTime;
        public AnimationClip clip;
        public string name;
        public int layer;
        public WrapMode wrapMode;
        private float m_Speed = 1f;
        private bool m_Enabled;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            this.owner = owner;
            this.clip = clip;
            this.name = name;
            wrapMode = clip.wrapMode;
        }

        public float length
        {
            get { return clip.length; }
        }

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (value && !m_Enabled)
                {
                    startTime = Time.time;
                }
                else if (!value && m_Enabled)
                {
                    baseTime = time;
                }
                m_Enabled = value;
            }
        }

        public float speed
        {
            get { return m_Speed; }
            set
            {
                baseTime = time;
                startTime = Time.time;
                m_Speed = value;
            }
        }

        public float time
        {
            get { return m_Enabled ? baseTime + (Time.time - startTime) * m_Speed : baseTime; }
            set
            {
                baseTime = value;
                startTime = Time.time;
            }
        }

        internal bool IsRunning
        {
            get
            {
                if (!m_Enabled)
                {
                    return false;
                }
                WrapMode mode = wrapMode == WrapMode.Default ? owner.wrapMode : wrapMode;
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever)
                {
                    return true;
                }
                float t = time;
                return m_Speed >= 0f ? t < length : t > 0f;
            }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        [SerializeField] private List<AnimationClip> m_Clips = new List<AnimationClip>();
        [NonSerialized] private List<AnimationState> states;

        private List<AnimationState> States
        {
            get
            {
                if (states == null)
                {
                    states = new List<AnimationState>();
                    foreach (AnimationClip c in m_Clips)
                    {
                        if (!ReferenceEquals(c, null))
                        {
                            states.Add(new AnimationState(this, c, c.name));
                        }
                    }
                    if (!ReferenceEquals(clip, null) && Find(clip.name) == null)
                    {
                        states.Add(new AnimationState(this, clip, clip.name));
                    }
                }
                return states;
            }
        }

        private AnimationState Find(string name)
        {
            foreach (AnimationState s in States)
            {
                if (s.name == name)
                {
                    return s;
                }
            }
            return null;
        }

        public AnimationState this[string name]
        {
            get { return Find(name); }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in States)
                {
                    if (s.IsRunning)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool Play()
        {
            return ReferenceEquals(clip, null) ? false : Play(clip.name);
        }

        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = Find(animation);
            if (s == null)
            {
                return false;
            }
            foreach (AnimationState other in States)
            {
                if (other != s && (mode == PlayMode.StopAll || other.layer == s.layer))
                {
                    other.enabled = false;
                    other.time = 0f;
                }
            }
            if (!s.IsRunning)
            {
                s.time = s.speed >= 0f ? 0f : s.length;
            }
            s.enabled = true;
            return true;
        }

        public void Rewind()
        {
            foreach (AnimationState s in States)
            {
                s.time = 0f;
            }
        }

        /// <summary>
        /// Does nothing here, whereas Unity's Sample applies the current state of every enabled
        /// animation to the object at once; in this stub nothing moves, so nothing is applied.
        /// </summary>
        public void Sample()
        {
        }

        public IEnumerator GetEnumerator()
        {
            return States.ToArray().GetEnumerator();
        }

        internal override void EngineAwake()
        {
            if (playAutomatically && enabled)
            {
                Play();
            }
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public sealed class AnimationCurve
    {
        [SerializeField] private List<Keyframe> m_Keys = new List<Keyframe>();
        public WrapMode preWrapMode = WrapMode.ClampForever;
        public WrapMode postWrapMode = WrapMode.ClampForever;

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set
            {
                m_Keys = new List<Keyframe>(value ?? new Keyframe[0]);
                m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0)
            {
                return 0f;
            }
            if (n == 1)
            {
                return m_Keys[0].value;
            }
            float start = m_Keys[0].time, end = m_Keys[n - 1].time, span = end - start;
            if (span > 0f)
            {
                if (time < start)
                {
                    time = Wrap(time, start, span, preWrapMode);
                }
                else if (time > end)
                {
                    time = Wrap(time, start, span, postWrapMode);
                }
            }
            if (time <= start)
            {
                return m_Keys[0].value;
            }
            if (time >= end)
            {
                return m_Keys[n - 1].value;
            }
            int i = 1;
            while (m_Keys[i].time < time)
            {
                i++;
            }
            Keyframe a = m_Keys[i - 1], b = m_Keys[i];
            float dt = b.time - a.time;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
            {
                return a.value;
            }
            float t = (time - a.time) / dt;
            float t2 = t * t, t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f, h10 = t3 - 2f * t2 + t, h01 = -2f * t3 + 3f * t2, h11 = t3 - t2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }

        private static float Wrap(float time, float start, float span, WrapMode mode)
        {
            if (mode == WrapMode.Loop)
            {
                return start + Mathf.Repeat(time - start, span);
            }
            if (mode == WrapMode.PingPong)
            {
                return start + Mathf.PingPong(time - start, span);
            }
            return time;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }
    }
}
