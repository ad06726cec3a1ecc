// Stand-in for UnityEngine.Object: name, instance id, Unity's null semantics for destroyed objects (== / != / bool),
// Destroy (end of frame or delayed), DestroyImmediate, DontDestroyOnLoad, Instantiate (deep copy, see Clone.cs)
// and FindObjectOfType(s) over live active scene objects.

namespace UnityEngine
{
    using System;
    using System.Collections.Generic;

    public class Object
    {
        private static int nextInstanceId;

        [NonSerialized] internal int instanceId = ++nextInstanceId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal string objectName;

        public virtual string name
        {
            get { return objectName ?? ""; }
            set { objectName = value; }
        }

        internal static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !IsAlive(a);
            bool bNull = !IsAlive(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return IsAlive(o);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return !IsAlive(this);
            }
            Object o = other as Object;
            return !ReferenceEquals(o, null) && this == o;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // Destruction.

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj))
            {
                return;
            }
            EngineHost.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored here, so an asset is destroyed like any scene object;
        /// Unity refuses to destroy an asset with DestroyImmediate unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsAlive(obj))
            {
                return;
            }
            EngineHost.DestroyNow(obj);
        }

        /// <summary>
        /// Marks the owning GameObject whatever its parent; Unity only honours DontDestroyOnLoad
        /// for root GameObjects or components on them and logs a warning otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            Component c = target as Component;
            if (ReferenceEquals(go, null) && !ReferenceEquals(c, null))
            {
                go = c.gameObject;
            }
            if (IsAlive(go))
            {
                go.keepOnLoad = true;
            }
        }

        // Copies.

        public static Object Instantiate(Object original)
        {
            return Clone.Instantiate(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone.Instantiate(original, position, rotation);
        }

        internal virtual Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy.instanceId = ++nextInstanceId;
            copy.destroyed = false;
            Clone.CopyContainers(copy);
            return copy;
        }

        // Finding.

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in EngineHost.FindAll(type, true))
            {
                return o;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        // Like Unity, the array's runtime type is type[], so `FindObjectsOfType(typeof(T)) as T[]` works.
        public static Object[] FindObjectsOfType(Type type)
        {
            return TypedArray(type, new List<Object>(EngineHost.FindAll(type, true)));
        }

        internal static Object[] TypedArray(Type type, List<Object> list)
        {
            Object[] result = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, list.Count) : new Object[list.Count];
            list.CopyTo(result);
            return result;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in EngineHost.FindAll(typeof(T), true))
            {
                list.Add((T)o);
            }
            return list.ToArray();
        }
    }
}
