// Stand-in for UnityEngine.GameObject: components, hierarchy activation, tags and layers, Find by name/path/tag,
// SendMessage by reflection. Objects made while a prefab is being built are assets (not in the scene).

namespace UnityEngine
{
    using System;
    using System.Collections.Generic;

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform transformComponent;
        [NonSerialized] internal bool selfActive = true;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] internal bool keepOnLoad;
        [NonSerialized] internal string tagName = "Untagged";
        [NonSerialized] internal int layerIndex;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            isAsset = EngineHost.assetDepth > 0;
            transformComponent = new Transform();
            transformComponent.go = this;
            components.Add(transformComponent);
            EngineHost.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            transformComponent = new Transform();
            transformComponent.go = this;
            components.Add(transformComponent);
            EngineHost.Register(this);
        }

        public Transform transform
        {
            get { return transformComponent; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return tagName; }
            // Any string is kept as the tag, and null becomes Untagged; Unity accepts only tags
            // defined in the project and reports an error for others.
            set { tagName = value ?? "Untagged"; }
        }

        public int layer
        {
            get { return layerIndex; }
            // Any int is stored here, while Unity only accepts layers 0 to 31 and reports an error
            // otherwise.
            set { layerIndex = value; }
        }

        public bool activeSelf
        {
            get { return selfActive; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!selfActive || destroyed)
                {
                    return false;
                }
                Transform p = transformComponent.parentTransform;
                return ReferenceEquals(p, null) || p.go.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value || destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            selfActive = value;
            bool now = activeInHierarchy;
            if (was != now)
            {
                EngineHost.ActivationChanged(this, now);
            }
        }

        // Components.

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return EngineHost.AddComponent(this, componentType);
        }

        public Component AddComponent(string className)
        {
            Type t = EngineHost.FindType(className);
            if (t == null)
            {
                Debug.LogError("AddComponent: no component type named '" + className + "'");
                return null;
            }
            return AddComponent(t);
        }

        public Component GetComponent(Type type)
        {
            if (type == null)
            {
                return null;
            }
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            CollectOwn(type, list);
            return Typed(type, list);
        }

        public T[] GetComponents<T>()
        {
            return Convert<T>(GetComponents(typeof(T)));
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return null;
            }
            Component c = GetComponent(type);
            if (!ReferenceEquals(c, null))
            {
                return c;
            }
            foreach (Transform child in transformComponent.children)
            {
                c = child.go.GetComponentInChildren(type, includeInactive);
                if (!ReferenceEquals(c, null))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T), false);
        }

        public Component GetComponentInParent(Type type)
        {
            GameObject g = this;
            while (!ReferenceEquals(g, null))
            {
                if (g.activeInHierarchy)
                {
                    Component c = g.GetComponent(type);
                    if (!ReferenceEquals(c, null))
                    {
                        return c;
                    }
                }
                Transform p = g.transformComponent.parentTransform;
                g = ReferenceEquals(p, null) ? null : p.go;
            }
            return null;
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(type, includeInactive, list);
            return Typed(type, list);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return Convert<T>(GetComponentsInChildren(typeof(T), false));
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Convert<T>(GetComponentsInChildren(typeof(T), includeInactive));
        }

        internal void CollectOwn(Type type, List<Component> list)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && (type == null || type.IsInstanceOfType(c)))
                {
                    list.Add(c);
                }
            }
        }

        internal void CollectInChildren(Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            CollectOwn(type, list);
            foreach (Transform child in transformComponent.children.ToArray())
            {
                child.go.CollectInChildren(type, includeInactive, list);
            }
        }

        // Like Unity, the array's runtime type is type[] for component types.
        private static Component[] Typed(Type type, List<Component> list)
        {
            Component[] result = type != null && typeof(Component).IsAssignableFrom(type) ? (Component[])Array.CreateInstance(type, list.Count) : new Component[list.Count];
            list.CopyTo(result);
            return result;
        }

        internal static T[] Convert<T>(Component[] source)
        {
            T[] result = new T[source.Length];
            for (int i = 0; i < source.Length; i++)
            {
                result[i] = (T)(object)source[i];
            }
            return result;
        }

        // Component shortcuts (Unity 4).

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        // Messages.

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!EngineHost.SendMessageTo(this, methodName, value, true) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // Finding.

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in EngineHost.sceneObjects)
            {
                if (!go.destroyed && go.activeInHierarchy && go.name == parts[parts.Length - 1] && go.MatchesPath(parts, rooted))
                {
                    return go;
                }
            }
            return null;
        }

        private bool MatchesPath(string[] parts, bool rooted)
        {
            Transform t = transformComponent;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (ReferenceEquals(t, null) || t.go.name != parts[i])
                {
                    return false;
                }
                t = t.parentTransform;
            }
            return !rooted || ReferenceEquals(t, null);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag just finds nothing here and gives null, whereas Unity throws an
            // exception for a tag not defined in the project.
            foreach (GameObject go in EngineHost.sceneObjects)
            {
                if (!go.destroyed && go.activeInHierarchy && go.tagName == tag)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
