// Stand-in for UnityEngine.Component and Behaviour: the owner GameObject, the Unity 4 component shortcuts,
// GetComponent forms, messages, and Behaviour.enabled (which drives OnEnable/OnDisable and Update).

namespace UnityEngine
{
    using System;
    using System.Collections.Generic;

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

        public bool CompareTag(string tag)
        {
            return go.CompareTag(tag);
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

        public Light light
        {
            get { return GetComponent<Light>(); }
        }

        public ParticleSystem particleSystem
        {
            get { return GetComponent<ParticleSystem>(); }
        }

        public Component GetComponent(Type type)
        {
            return go.GetComponent(type);
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public Component GetComponent(string type)
        {
            return go.GetComponent(type);
        }

        public Component[] GetComponents(Type type)
        {
            return go.GetComponents(type);
        }

        public T[] GetComponents<T>()
        {
            return go.GetComponents<T>();
        }

        public void GetComponents<T>(List<T> results)
        {
            go.GetComponents(results);
        }

        public Component GetComponentInChildren(Type t)
        {
            return go.GetComponentInChildren(t);
        }

        public Component GetComponentInChildren(Type t, bool includeInactive)
        {
            return go.GetComponentInChildren(t, includeInactive);
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return go.GetComponentInChildren<T>(includeInactive);
        }

        public Component GetComponentInParent(Type t)
        {
            return go.GetComponentInParent(t);
        }

        public T GetComponentInParent<T>()
        {
            return go.GetComponentInParent<T>();
        }

        public Component[] GetComponentsInChildren(Type t)
        {
            return go.GetComponentsInChildren(t, false);
        }

        public Component[] GetComponentsInChildren(Type t, bool includeInactive)
        {
            return go.GetComponentsInChildren(t, includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return go.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            go.GetComponentsInChildren(includeInactive, results);
        }

        public Component[] GetComponentsInParent(Type t)
        {
            return go.GetComponentsInParent(t);
        }

        public Component[] GetComponentsInParent(Type t, bool includeInactive)
        {
            return go.GetComponentsInParent(t, includeInactive);
        }

        public T[] GetComponentsInParent<T>()
        {
            return go.GetComponentsInParent<T>();
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            return go.GetComponentsInParent<T>(includeInactive);
        }

        public void SendMessage(string methodName)
        {
            go.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            go.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            go.SendMessage(methodName, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            go.SendMessage(methodName, value, options);
        }

        public void SendMessageUpwards(string methodName)
        {
            go.SendMessageUpwards(methodName);
        }

        public void SendMessageUpwards(string methodName, object value)
        {
            go.SendMessageUpwards(methodName, value);
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            go.SendMessageUpwards(methodName, value, options);
        }

        public void BroadcastMessage(string methodName)
        {
            go.BroadcastMessage(methodName);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            go.BroadcastMessage(methodName, parameter);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            go.BroadcastMessage(methodName, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            go.BroadcastMessage(methodName, parameter, options);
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

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && !ReferenceEquals(go, null) && go.activeInHierarchy; }
        }
    }
}
