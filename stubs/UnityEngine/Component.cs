// Stand-in for UnityEngine.Component and Behaviour: the owner GameObject, the Unity 4 component shortcuts,
// GetComponent forms and Behaviour.enabled (which drives OnEnable/OnDisable and Update).

namespace UnityEngine
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Unlike Unity's Component, this one has no CompareTag, SendMessage, SendMessageUpwards or
    /// BroadcastMessage, so those calls go through gameObject here.
    /// </summary>
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool filled;
        [NonSerialized] internal bool engineAwoken;
        [NonSerialized] internal bool pending;

        // Engine components' own start-up when their object first becomes active in the scene (e.g. play on awake).
        internal virtual void EngineAwake()
        {
        }

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return ReferenceEquals(go, null) ? null : go.transformComponent; }
        }

        public override string name
        {
            get { return ReferenceEquals(go, null) ? base.name : go.name; }
            set
            {
                if (ReferenceEquals(go, null))
                {
                    base.name = value;
                }
                else
                {
                    go.name = value;
                }
            }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public Rigidbody rigidbody
        {
            get { return GetComponent<Rigidbody>(); }
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public Component GetComponent(Type type)
        {
            return go.GetComponent(type);
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public Component[] GetComponents(Type type)
        {
            return go.GetComponents(type);
        }

        public T[] GetComponents<T>()
        {
            return go.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return go.GetComponentInParent<T>();
        }

        public Component[] GetComponentsInChildren(Type t)
        {
            return go.GetComponentsInChildren(t, false);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return go.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                EngineHost.EnabledChanged(this);
            }
        }
    }
}
