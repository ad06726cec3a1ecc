// Stand-in for UnityEngine.GameObject: components, hierarchy activation, tags and layers, Find by name/path/tag,
// SendMessage/BroadcastMessage by reflection. Objects made while a prefab is being built are assets (not in the scene).

namespace UnityEngine
{
    using System;
    using System.Collections.Generic;

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5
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
            set { tagName = value ?? "Untagged"; }
        }

        public bool CompareTag(string tag)
        {
            return tagName == tag;
        }

        public int layer
        {
            get { return layerIndex; }
            set { layerIndex = value; }
        }

        public bool isStatic { get; set; }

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

        // Unity 3.x name for activeSelf/SetActive.
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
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

        public void SetActiveRecursively(bool state)
        {
            foreach (Transform t in transformComponent.children.ToArray())
            {
                t.go.SetActiveRecursively(state);
            }
            SetActive(state);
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

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && EngineHost.TypeNameMatches(c.GetType(), type))
                {
                    return c;
                }
            }
            return null;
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

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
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

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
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

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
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

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public Component[] GetComponentsInParent(Type type)
        {
            return GetComponentsInParent(type, false);
        }

        public Component[] GetComponentsInParent(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            GameObject g = this;
            while (!ReferenceEquals(g, null))
            {
                if (includeInactive || g.activeInHierarchy)
                {
                    g.CollectOwn(type, list);
                }
                Transform p = g.transformComponent.parentTransform;
                g = ReferenceEquals(p, null) ? null : p.go;
            }
            return Typed(type, list);
        }

        public T[] GetComponentsInParent<T>()
        {
            return Convert<T>(GetComponentsInParent(typeof(T), false));
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            return Convert<T>(GetComponentsInParent(typeof(T), includeInactive));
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

        // Messages.

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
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

        public void SendMessageUpwards(string methodName)
        {
            SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, object value)
        {
            SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            SendMessageUpwards(methodName, null, options);
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            Transform t = transformComponent;
            while (!ReferenceEquals(t, null))
            {
                any |= EngineHost.SendMessageTo(t.go, methodName, value, true);
                t = t.parentTransform;
            }
            if (!any && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        private bool Broadcast(string methodName, object parameter)
        {
            if (!activeInHierarchy)
            {
                return false;
            }
            bool any = EngineHost.SendMessageTo(this, methodName, parameter, true);
            foreach (Transform child in transformComponent.children.ToArray())
            {
                any |= child.go.Broadcast(methodName, parameter);
            }
            return any;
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
            foreach (GameObject go in EngineHost.sceneObjects)
            {
                if (!go.destroyed && go.activeInHierarchy && go.tagName == tag)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in EngineHost.sceneObjects)
            {
                if (!go.destroyed && go.activeInHierarchy && go.tagName == tag)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            MeshFilter filter = go.AddComponent<MeshFilter>();
            filter.sharedMesh = Mesh.CreateBox(Vector3.one);
            go.AddComponent<MeshRenderer>();
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = type == PrimitiveType.Plane ? new Vector3(10f, 0f, 10f) : (type == PrimitiveType.Quad ? new Vector3(1f, 1f, 0f) : Vector3.one);
            return go;
        }
    }
}
