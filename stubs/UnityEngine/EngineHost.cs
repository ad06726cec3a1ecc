// The engine stand-in's host API (not part of Unity): the frame loop that sends Unity's messages in Unity's order,
// coroutines, Invoke timers, end-of-frame destruction, scene loading through registered builders, the prefab
// registry, input injection and the log hook. The start program (host/) and the tests drive the game through it.

namespace UnityEngine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;

    public static class EngineHost
    {
        public static float FrameTime = 1f / 30f;
        public static bool AutoFill = true;
        public static bool QuitRequested;
        public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string PlayerPrefsFile = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        public static event Action<LogType, string> LogWritten;

        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        // Behaviours waiting for their Start, in the order they were first enabled (Unity's order).
        private static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        internal static int assetDepth;
        private static int deferDepth;
        private static List<Component> deferred = new List<Component>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<string> sceneOrder = new List<string>();
        internal static readonly Dictionary<string, Func<Object>> prefabBuilders = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<Type> fillChain = new List<Type>();
        private static bool inFrame;
        private static string pendingLevel;
        private static bool needCompact;

        // Time (read by UnityEngine.Time).
        internal static float time;
        internal static float deltaTime;
        internal static float unscaledTime;
        internal static float unscaledDeltaTime;
        internal static float smoothDeltaTime;
        internal static float timeScale = 1f;
        internal static float levelLoadTime;
        internal static int frameCount;

        // Level (read by UnityEngine.Application).
        internal static int loadedLevel;
        internal static string loadedLevelName = "";

        private sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeat;
            public bool cancelled;
        }

        // ---------------------------------------------------------------- host API

        public static void RegisterScene(string name, Action build)
        {
            if (!scenes.ContainsKey(name))
            {
                sceneOrder.Add(name);
            }
            scenes[name] = build;
        }

        public static void RegisterPrefab(string path, Func<Object> build)
        {
            path = NormalizePath(path);
            prefabBuilders[path] = build;
            prefabs.Remove(path);
        }

        public static void Step()
        {
            inFrame = true;
            try
            {
                frameCount++;
                unscaledDeltaTime = FrameTime;
                unscaledTime += FrameTime;
                deltaTime = FrameTime * timeScale;
                time += deltaTime;
                smoothDeltaTime = frameCount == 1 ? deltaTime : smoothDeltaTime + (deltaTime - smoothDeltaTime) * 0.2f;
                Input.BeginFrame();
                RunStarts();
                // FixedUpdate runs exactly once per Step here whenever time is moving. Unity runs
                // it on its own fixed timestep, so it may run zero, one or several times in a
                // frame.
                if (deltaTime > 0f)
                {
                    CallAll("FixedUpdate");
                }
                SendMouseMessages();
                CallAll("Update");
                RunInvokes();
                RunCoroutines(false);
                CallAll("LateUpdate");
                RunCoroutines(true);
                ProcessDestroys();
                CompleteLevelLoads();
                Compact();
                if (QuitRequested)
                {
                    UnloadAll();
                }
            }
            finally
            {
                inFrame = false;
            }
        }

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Step();
            }
        }

        public static void Reset()
        {
            UnloadAll();
            foreach (Object o in prefabs.Values)
            {
                if (o is GameObject go)
                {
                    DestroyGameObject(go);
                }
            }
            sceneObjects.Clear();
            behaviours.Clear();
            startQueue.Clear();
            colliders.Clear();
            cameras.Clear();
            deferred.Clear();
            deferDepth = 0;
            assetDepth = 0;
            fillChain.Clear();
            scenes.Clear();
            sceneOrder.Clear();
            prefabBuilders.Clear();
            prefabs.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            pendingLevel = null;
            time = deltaTime = unscaledTime = unscaledDeltaTime = smoothDeltaTime = levelLoadTime = 0f;
            timeScale = 1f;
            frameCount = 0;
            loadedLevel = 0;
            loadedLevelName = "";
            QuitRequested = false;
            mouseDownObject = null;
            Input.ResetState();
            Resources.ClearCache();
            Screen.ResetState();
        }

        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        public static void SetMouse(Vector3 position, int button, bool down)
        {
            Input.SetMouse(position, button, down);
        }

        public static void SetAxis(string name, float value)
        {
            Input.SetAxis(name, value);
        }

        public static void SetTouches(Touch[] touches)
        {
            Input.SetTouches(touches);
        }

        public static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (!go.destroyed)
                {
                    yield return go;
                }
            }
        }

        // ---------------------------------------------------------------- logging

        internal static void Log(LogType type, string text)
        {
            string prefix = type == LogType.Log ? "" : (type == LogType.Warning ? "[Warning] " : (type == LogType.Exception ? "[Exception] " : "[Error] "));
            Console.Out.WriteLine(prefix + text);
            Action<LogType, string> handler = LogWritten;
            if (handler != null)
            {
                handler(type, text);
            }
        }

        // ---------------------------------------------------------------- objects and components

        internal static void Register(GameObject go)
        {
            if (!go.isAsset)
            {
                sceneObjects.Add(go);
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            // A destroyed GameObject gives null here. Unity throws MissingReferenceException when
            // AddComponent is called on a destroyed object.
            if (!Object.IsAlive(go) || type == null)
            {
                return null;
            }
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters)
            {
                Debug.LogError("AddComponent asking for invalid type '" + type + "'");
                return null;
            }
            if (type == typeof(Transform))
            {
                return go.transformComponent;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    // A required type that is no component (a gesture class) adds nothing.
                    if (t != null && t != type && typeof(Component).IsAssignableFrom(t) && ReferenceEquals(go.GetComponent(t), null))
                    {
                        AddComponent(go, t);
                    }
                }
            }
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            catch (MissingMethodException e)
            {
                Debug.LogException(e);
                return null;
            }
            AttachComponent(go, c);
            if (deferDepth > 0)
            {
                c.pending = true;
                deferred.Add(c);
            }
            else
            {
                // Added by the game's code at run time: no scene filled its references.
                c.filled = true;
                Activate(c);
            }
            return c;
        }

        internal static void AttachComponent(GameObject go, Component c)
        {
            c.go = go;
            go.components.Add(c);
            if (go.isAsset)
            {
                return;
            }
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
            }
            else if (c is Collider col)
            {
                colliders.Add(col);
            }
            else if (c is Camera cam)
            {
                cameras.Add(cam);
            }
        }

        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Camera> cameras = new List<Camera>();

        // Live components of a registry whose objects are active in the scene, in creation order.
        internal static List<T> Active<T>(List<T> registry) where T : Component
        {
            List<T> result = new List<T>();
            foreach (T c in registry)
            {
                if (!c.destroyed && c.go.activeInHierarchy)
                {
                    result.Add(c);
                }
            }
            return result;
        }

        // Components added while deferring (scene and prefab builders, Instantiate) get their serialized
        // references filled (the ones the game's code adds at run time keep them empty, as in Unity) and their Awake/OnEnable only when the outermost deferral ends, as when Unity
        // loads a scene: every field is in place before any Awake.
        internal static void BeginDefer()
        {
            deferDepth++;
        }

        internal static void EndDefer()
        {
            deferDepth--;
            if (deferDepth > 0)
            {
                return;
            }
            while (deferred.Count > 0)
            {
                Component[] list = deferred.ToArray();
                deferred.Clear();
                foreach (Component c in list)
                {
                    c.pending = false;
                }
                foreach (Component c in list)
                {
                    if (Object.IsAlive(c))
                    {
                        Fill(c);
                    }
                }
                foreach (Component c in list)
                {
                    if (Object.IsAlive(c))
                    {
                        Activate(c);
                    }
                }
            }
        }

        internal static void ActivateNew(Component c)
        {
            c.filled = true;
            if (deferDepth > 0)
            {
                c.pending = true;
                deferred.Add(c);
            }
            else
            {
                Activate(c);
            }
        }

        internal static void Fill(Component c)
        {
            if (c.filled)
            {
                return;
            }
            c.filled = true;
            Type t = c.GetType();
            if (!AutoFill || t.Namespace == "UnityEngine" || fillChain.Count >= 4 || t.IsDefined(typeof(NoAutoFillAttribute), true))
            {
                return;
            }
            fillChain.Add(t);
            try
            {
                foreach (FieldInfo f in Clone.SerializedFields(t))
                {
                    Type ft = f.FieldType;
                    if (f.IsDefined(typeof(NoAutoFillAttribute), false))
                    {
                        continue;
                    }
                    if (ft == typeof(AnimationCurve))
                    {
                        // the serializer gives every serialized curve an (empty) instance
                        if (f.GetValue(c) == null)
                        {
                            f.SetValue(c, new AnimationCurve());
                        }
                        continue;
                    }
                    if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft))
                    {
                        continue;
                    }
                    if (ft.IsAbstract || ft.IsInterface || ft.ContainsGenericParameters || ft == typeof(Component) || ft == typeof(Behaviour)
                        || ft == typeof(MonoBehaviour) || ft == typeof(Renderer) || ft == typeof(Collider) || fillChain.Contains(ft))
                    {
                        continue;
                    }
                    if (!ReferenceEquals(f.GetValue(c), null))
                    {
                        continue;
                    }
                    // Unity has no such step: there, an unassigned serialized reference just reads
                    // as null. Here a new child object named after the field is made under the
                    // owner, and the field gets that child, its Transform or a fresh component of
                    // the field's type.
                    GameObject child = new GameObject(f.Name, c.go.isAsset);
                    child.layerIndex = c.go.layerIndex;
                    child.transformComponent.Attach(c.go.transformComponent);
                    object value;
                    if (ft == typeof(GameObject))
                    {
                        value = child;
                    }
                    else if (ft == typeof(Transform))
                    {
                        value = child.transformComponent;
                    }
                    else
                    {
                        value = AddComponent(child, ft);
                    }
                    if (!ReferenceEquals(value, null))
                    {
                        f.SetValue(c, value);
                    }
                }
            }
            finally
            {
                fillChain.RemoveAt(fillChain.Count - 1);
            }
        }

        internal static void Activate(Component c)
        {
            if (c.destroyed || c.pending || c.go.isAsset || !c.go.activeInHierarchy)
            {
                return;
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (ReferenceEquals(mb, null))
            {
                if (!c.engineAwoken)
                {
                    c.engineAwoken = true;
                    c.EngineAwake();
                }
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
                if (mb.destroyed || !mb.go.activeInHierarchy)
                {
                    return;
                }
            }
            if (mb.enabled && !mb.enableSent)
            {
                mb.enableSent = true;
                QueueStart(mb);
                Send(mb, "OnEnable");
            }
        }

        private static void QueueStart(MonoBehaviour mb)
        {
            if (!mb.started && !startQueue.Contains(mb))
            {
                startQueue.Add(mb);
            }
        }

        private static void Deactivate(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (ReferenceEquals(mb, null))
            {
                return;
            }
            StopCoroutines(mb, co => true);
            if (mb.enableSent)
            {
                mb.enableSent = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (go.isAsset)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (nowActive)
                {
                    Activate(c);
                }
                else
                {
                    Deactivate(c);
                }
                if (go.activeInHierarchy != nowActive)
                {
                    return;
                }
            }
            foreach (Transform child in go.transformComponent.children.ToArray())
            {
                if (child.go.selfActive)
                {
                    ActivationChanged(child.go, nowActive);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (ReferenceEquals(mb, null) || ReferenceEquals(mb.go, null) || mb.destroyed || mb.go.isAsset || !mb.awoken || !mb.go.activeInHierarchy)
            {
                return;
            }
            if (mb.enabled && !mb.enableSent)
            {
                mb.enableSent = true;
                QueueStart(mb);
                Send(mb, "OnEnable");
            }
            else if (!mb.enabled && mb.enableSent)
            {
                mb.enableSent = false;
                Send(mb, "OnDisable");
            }
        }

        internal static IEnumerable<Object> FindAll(Type type, bool activeOnly)
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go.destroyed || (activeOnly && !go.activeInHierarchy))
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        private static Dictionary<string, Type> typesByName;

        internal static Type FindType(string name)
        {
            if (typesByName == null)
            {
                typesByName = new Dictionary<string, Type>();
                foreach (Type t in typeof(EngineHost).Assembly.GetTypes())
                {
                    typesByName[t.FullName] = t;
                    if (!typesByName.ContainsKey(t.Name) || t.Namespace == null)
                    {
                        typesByName[t.Name] = t;
                    }
                }
            }
            Type result;
            return typesByName.TryGetValue(name, out result) ? result : null;
        }

        // ---------------------------------------------------------------- destruction

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, delay > 0f ? time + delay : float.NegativeInfinity));
        }

        private static void ProcessDestroys()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                List<Object> due = new List<Object>();
                for (int i = destroyQueue.Count - 1; i >= 0; i--)
                {
                    if (destroyQueue[i].Value <= time)
                    {
                        due.Insert(0, destroyQueue[i].Key);
                        destroyQueue.RemoveAt(i);
                    }
                }
                if (due.Count == 0)
                {
                    return;
                }
                foreach (Object o in due)
                {
                    DestroyNow(o);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (!ReferenceEquals(mb, null) && !ReferenceEquals(mb.go, null) && !mb.go.isAsset)
            {
                Deactivate(mb);
                if (mb.awoken)
                {
                    Send(mb, "OnDestroy");
                }
            }
            Forget(c);
            if (!ReferenceEquals(c.go, null))
            {
                c.go.components.Remove(c);
            }
        }

        private static void Forget(Component c)
        {
            c.destroyed = true;
            needCompact = true;
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, c))
                {
                    co.done = true;
                }
            }
            foreach (InvokeEntry e in invokes)
            {
                if (ReferenceEquals(e.owner, c))
                {
                    e.cancelled = true;
                }
            }
        }

        private static void DestroyGameObject(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            Collect(root, all);
            foreach (GameObject g in all)
            {
                if (!g.isAsset && g.activeInHierarchy)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        Deactivate(c);
                    }
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.awoken && !g.isAsset && !mb.destroyed)
                    {
                        Send(mb, "OnDestroy");
                    }
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components)
                {
                    Forget(c);
                }
                g.destroyed = true;
            }
            root.transformComponent.Attach(null);
        }

        private static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform t in go.transformComponent.children)
            {
                Collect(t.go, all);
            }
        }

        private static void Compact()
        {
            if (!needCompact)
            {
                return;
            }
            needCompact = false;
            sceneObjects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            startQueue.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(b => b.destroyed);
            cameras.RemoveAll(b => b.destroyed);
        }

        // ---------------------------------------------------------------- messages

        private static readonly Dictionary<(Type, string, int), MethodInfo> messageCache = new Dictionary<(Type, string, int), MethodInfo>();

        // A message method: declared on the class or a base below MonoBehaviour, any visibility, with exactly argCount
        // parameters (or, for one argument, none).
        internal static MethodInfo FindMessage(Type type, string name, int argCount)
        {
            MethodInfo result;
            var key = (type, name, argCount);
            if (messageCache.TryGetValue(key, out result))
            {
                return result;
            }
            result = FindExact(type, name, argCount);
            if (result == null && argCount == 1)
            {
                result = FindExact(type, name, 0);
            }
            messageCache[key] = result;
            return result;
        }

        private static MethodInfo FindExact(Type type, string name, int argCount)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.ContainsGenericParameters && m.GetParameters().Length == argCount)
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        internal static bool Send(MonoBehaviour mb, string name)
        {
            return Invoke(mb, FindMessage(mb.GetType(), name, 0), null);
        }

        internal static bool Send(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = arg == null ? (FindExact(mb.GetType(), name, 0) ?? FindMessage(mb.GetType(), name, 1)) : FindMessage(mb.GetType(), name, 1);
            return Invoke(mb, m, arg);
        }

        private static bool Invoke(MonoBehaviour mb, MethodInfo m, object arg)
        {
            if (m == null)
            {
                return false;
            }
            object[] args = null;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1)
            {
                args = new object[] { ConvertArg(arg, ps[0].ParameterType) };
            }
            try
            {
                object r = m.Invoke(mb, args);
                // Any message that returns an IEnumerator becomes a coroutine here, Awake and
                // Update included. Unity accepts a coroutine only for messages such as Start and
                // rejects a coroutine Awake or Update.
                if (r is IEnumerator e)
                {
                    StartCoroutine(mb, e);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, mb);
            }
            catch (ArgumentException e)
            {
                Debug.LogError("Failed to call function " + m.Name + " of class " + mb.GetType().Name + ": " + e.Message);
            }
            return true;
        }

        private static object ConvertArg(object arg, Type target)
        {
            if (arg == null)
            {
                return target.IsValueType ? Activator.CreateInstance(target) : null;
            }
            if (target.IsInstanceOfType(arg))
            {
                return arg;
            }
            try
            {
                return Convert.ChangeType(arg, target);
            }
            catch (Exception)
            {
                return arg;
            }
        }

        internal static bool SendMessageTo(GameObject go, string name, object value, bool unused)
        {
            if (!Object.IsAlive(go) || go.isAsset || !go.activeInHierarchy)
            {
                return false;
            }
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    any |= Send(mb, name, value);
                }
            }
            return any;
        }

        private static void SendToAll(string name, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && mb.awoken && mb.go.activeInHierarchy)
                {
                    if (arg == null)
                    {
                        Send(mb, name);
                    }
                    else
                    {
                        Send(mb, name, arg);
                    }
                }
            }
        }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in startQueue.ToArray())
                {
                    if (!mb.destroyed && mb.enableSent && !mb.started)
                    {
                        startQueue.Remove(mb);
                        any = true;
                        mb.started = true;
                        Send(mb, "Start");
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }

        private static void CallAll(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && mb.enableSent && mb.started)
                {
                    MethodInfo m = FindMessage(mb.GetType(), name, 0);
                    if (m != null)
                    {
                        Invoke(mb, m, null);
                    }
                }
            }
        }

        private static GameObject mouseDownObject;

        // OnMouseDown/OnMouseUp/OnMouseUpAsButton to the collider under the mouse, seen from the main camera.
        private static void SendMouseMessages()
        {
            if (!Input.GetMouseButtonDown(0) && !Input.GetMouseButtonUp(0))
            {
                return;
            }
            Camera cam = Camera.main;
            GameObject under = null;
            RaycastHit hit;
            if (!ReferenceEquals(cam, null) && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, cam.farClipPlane, cam.cullingMask & Physics.DefaultRaycastLayers))
            {
                under = hit.collider.gameObject;
            }
            if (Input.GetMouseButtonDown(0))
            {
                mouseDownObject = under;
                if (!ReferenceEquals(under, null))
                {
                    SendMessageTo(under, "OnMouseDown", null, false);
                }
            }
            if (Input.GetMouseButtonUp(0) && Object.IsAlive(mouseDownObject))
            {
                GameObject down = mouseDownObject;
                mouseDownObject = null;
                SendMessageTo(down, "OnMouseUp", null, false);
                if (ReferenceEquals(down, under))
                {
                    SendMessageTo(down, "OnMouseUpAsButton", null, false);
                }
            }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (ReferenceEquals(owner.go, null) || owner.destroyed || owner.go.isAsset || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return new Coroutine { done = true, owner = owner, routine = routine };
            }
            Coroutine co = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        private static void Advance(Coroutine co)
        {
            co.stepFrame = frameCount;
            co.waitingOn = null;
            co.endOfFrame = false;
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e, co.owner);
                more = false;
            }
            if (!more || co.done)
            {
                co.done = true;
                return;
            }
            // Any other yielded value leaves waitingOn null, so the coroutine resumes on the next
            // frame like yield null. This includes WaitForFixedUpdate, which in Unity resumes
            // after the next physics step instead.
            object y = co.routine.Current;
            if (y is WaitForSeconds w)
            {
                co.waitingOn = w;
                co.resumeTime = time + w.seconds;
            }
            else if (y is WaitForEndOfFrame)
            {
                co.endOfFrame = true;
            }
            else if (y is Coroutine || y is WWW || y is AsyncOperation)
            {
                co.waitingOn = y;
            }
            else if (y is IEnumerator nested)
            {
                co.waitingOn = StartCoroutine(co.owner, nested);
            }
        }

        private static bool Ready(Coroutine co, bool endOfFramePass)
        {
            if (endOfFramePass || co.endOfFrame)
            {
                return endOfFramePass && co.endOfFrame;
            }
            if (co.stepFrame >= frameCount)
            {
                return false;
            }
            object w = co.waitingOn;
            if (w == null)
            {
                return true;
            }
            if (w is WaitForSeconds)
            {
                return time >= co.resumeTime;
            }
            if (w is Coroutine c)
            {
                return c.done;
            }
            if (w is WWW www)
            {
                return www.isDone;
            }
            if (w is AsyncOperation op)
            {
                return op.isDone;
            }
            return true;
        }

        private static void RunCoroutines(bool endOfFramePass)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                if (Ready(co, endOfFramePass))
                {
                    Advance(co);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, owner) && match(co))
                {
                    co.done = true;
                }
            }
        }

        // ---------------------------------------------------------------- Invoke

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = time + delay, repeat = repeat });
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled || e.time > time)
                {
                    continue;
                }
                if (e.owner.destroyed)
                {
                    e.cancelled = true;
                    continue;
                }
                if (e.owner.go.isAsset || !e.owner.go.activeInHierarchy)
                {
                    continue;
                }
                if (e.repeat >= 0f)
                {
                    e.time += Math.Max(e.repeat, 1e-4f);
                }
                else
                {
                    e.cancelled = true;
                }
                if (!Send(e.owner, e.method))
                {
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                }
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        // ---------------------------------------------------------------- scenes

        private static string[] levelNames;

        internal static string[] LevelNames
        {
            get
            {
                if (levelNames == null)
                {
                    Type t = Type.GetType("LevelNames") ?? FindType("LevelNames");
                    levelNames = t != null && t.IsEnum ? Enum.GetNames(t) : new string[0];
                }
                return levelNames;
            }
        }

        internal static int LevelIndex(string name)
        {
            int i = Array.IndexOf(LevelNames, name);
            if (i >= 0)
            {
                return i;
            }
            i = sceneOrder.IndexOf(name);
            return i < 0 ? -1 : LevelNames.Length + i;
        }

        internal static string LevelName(int index)
        {
            if (index >= 0 && index < LevelNames.Length)
            {
                return LevelNames[index];
            }
            index -= LevelNames.Length;
            return index >= 0 && index < sceneOrder.Count ? sceneOrder[index] : null;
        }

        internal static int LevelCount
        {
            get
            {
                int n = LevelNames.Length;
                foreach (string s in sceneOrder)
                {
                    if (Array.IndexOf(LevelNames, s) < 0)
                    {
                        n++;
                    }
                }
                return n;
            }
        }

        internal static bool HasScene(string name)
        {
            return name != null && scenes.ContainsKey(name);
        }

        internal static void LoadLevel(string name)
        {
            if (!HasScene(name))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (inFrame)
            {
                pendingLevel = name;
            }
            else
            {
                DoLoadLevel(name);
            }
        }

        private static void CompleteLevelLoads()
        {
            if (pendingLevel != null)
            {
                string name = pendingLevel;
                pendingLevel = null;
                DoLoadLevel(name);
            }
        }

        private static void DoLoadLevel(string name)
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (!go.destroyed && go.keepOnLoad && !ReferenceEquals(go.transformComponent.parentTransform, null) && !go.transformComponent.root.go.keepOnLoad)
                {
                    go.transformComponent.SetParent(null, true);
                }
            }
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (!go.destroyed && ReferenceEquals(go.transformComponent.parentTransform, null) && !go.keepOnLoad)
                {
                    DestroyGameObject(go);
                }
            }
            Compact();
            destroyQueue.RemoveAll(p => !Object.IsAlive(p.Key));
            loadedLevelName = name;
            loadedLevel = LevelIndex(name);
            levelLoadTime = time;
            BeginDefer();
            try
            {
                scenes[name]();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                EndDefer();
            }
            SendToAll("OnLevelWasLoaded", loadedLevel);
        }

        // As the player quits: OnApplicationQuit to all, then every object is destroyed (OnDisable, OnDestroy), at the
        // end of the frame when asked for within one.
        internal static void Quit()
        {
            SendToAll("OnApplicationQuit", null);
            QuitRequested = true;
            if (!inFrame)
            {
                UnloadAll();
            }
        }

        private static void UnloadAll()
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (!go.destroyed && ReferenceEquals(go.transformComponent.parentTransform, null))
                {
                    DestroyGameObject(go);
                }
            }
            Compact();
        }

        // ---------------------------------------------------------------- prefabs

        internal static string NormalizePath(string path)
        {
            return (path ?? "").Replace('\\', '/').Trim('/');
        }

        internal static Object GetPrefab(string path)
        {
            path = NormalizePath(path);
            Object result;
            if (prefabs.TryGetValue(path, out result) && Object.IsAlive(result))
            {
                return result;
            }
            Func<Object> build;
            if (!prefabBuilders.TryGetValue(path, out build))
            {
                return null;
            }
            // A prefab is built in a deferral scope of its own, so it is complete (filled) when this returns even if
            // a scene builder is running.
            int savedDepth = deferDepth;
            List<Component> savedList = deferred;
            deferDepth = 0;
            deferred = new List<Component>();
            assetDepth++;
            BeginDefer();
            try
            {
                result = build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                result = null;
            }
            finally
            {
                EndDefer();
                assetDepth--;
                deferDepth = savedDepth;
                deferred = savedList;
            }
            prefabs[path] = result;
            return result;
        }
    }
}
