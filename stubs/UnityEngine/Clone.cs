// Part of the engine stand-in: Unity's serialization rules as Instantiate and the serialized-reference auto-fill
// use them. A user field is serialized when it is public or [SerializeField], not static/readonly/[NonSerialized],
// and of a serializable type; engine (UnityEngine) classes copy all their non-[NonSerialized] state.

namespace UnityEngine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Runtime.CompilerServices;

    internal static class Clone
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, FieldInfo[]> serializedCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, FieldInfo[]> copyCache = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsEngine(Type t)
        {
            return t.Namespace == "UnityEngine";
        }

        // The fields Unity would serialize on a user class (walking its bases up to the engine classes).
        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] result;
            if (serializedCache.TryGetValue(type, out result))
            {
                return result;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && !IsEngine(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || f.Name.Contains("<"))
                    {
                        continue;
                    }
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType, 0))
                    {
                        list.Add(f);
                    }
                }
            }
            result = list.ToArray();
            serializedCache[type] = result;
            return result;
        }

        // The fields copied by Instantiate: engine classes' own state plus the serialized fields of user classes.
        private static FieldInfo[] CopyFields(Type type)
        {
            FieldInfo[] result;
            if (copyCache.TryGetValue(type, out result))
            {
                return result;
            }
            List<FieldInfo> list = new List<FieldInfo>(SerializedFields(type));
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                if (!IsEngine(t))
                {
                    continue;
                }
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (!f.IsNotSerialized && !f.IsLiteral)
                    {
                        list.Add(f);
                    }
                }
            }
            result = list.ToArray();
            copyCache[type] = result;
            return result;
        }

        private static bool IsSerializable(Type t, int depth)
        {
            if (depth > 2)
            {
                return false;
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            // A jagged array or a List of arrays counts as serializable here, as long as the
            // nesting stays within depth 2. Unity serializes no nested array or List.
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), depth + 1);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(t.GetGenericArguments()[0], depth + 1);
            }
            if (t.IsValueType && IsEngine(t))
            {
                return true;
            }
            if (t.IsInterface || t.IsAbstract || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || t == typeof(object))
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false) || (IsEngine(t) && !t.IsValueType && t.IsSerializable);
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcGo = original as GameObject;
            if (ReferenceEquals(srcGo, null) && original is Component comp)
            {
                srcGo = comp.gameObject;
            }
            if (ReferenceEquals(srcGo, null))
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(srcGo, null, map, pairs, EngineHost.assetDepth > 0);
            root.name = srcGo.name + "(Clone)";
            Transform rt = root.transformComponent;
            rt.localPos = position ?? srcGo.transformComponent.position;
            rt.localRot = rotation ?? srcGo.transformComponent.rotation;
            rt.localScl = srcGo.transformComponent.localScl;
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                CopyFieldValues(p.Key, p.Value, map, 0);
            }
            EngineHost.BeginDefer();
            try
            {
                foreach (KeyValuePair<Component, Component> p in pairs)
                {
                    EngineHost.ActivateNew(p.Value);
                }
            }
            finally
            {
                EngineHost.EndDefer();
            }
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs, bool asset)
        {
            GameObject dst = new GameObject(src.name, asset);
            dst.selfActive = src.selfActive;
            dst.tagName = src.tagName;
            dst.layerIndex = src.layerIndex;
            map[src] = dst;
            Transform st = src.transformComponent;
            Transform dt = dst.transformComponent;
            map[st] = dt;
            dt.localPos = st.localPos;
            dt.localRot = st.localRot;
            dt.localScl = st.localScl;
            dt.Attach(parent);
            foreach (Component c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy;
                try
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                }
                catch (Exception e)
                {
                    Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                    continue;
                }
                EngineHost.AttachComponent(dst, copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in st.children.ToArray())
            {
                if (!child.go.destroyed)
                {
                    CloneTree(child.go, dt, map, pairs, asset);
                }
            }
            return dst;
        }

        private static void CopyFieldValues(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in CopyFields(src.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
            }
        }

        private static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null)
            {
                return null;
            }
            if (v is Object o)
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || (t.IsValueType && IsEngine(t)) || depth > 8)
            {
                return v;
            }
            if (v is Array a)
            {
                if (a.Rank != 1)
                {
                    return a.Clone();
                }
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                return Activator.CreateInstance(t, v);
            }
            // A non-null [Serializable] class value is copied field by field, but a null one stays
            // null in the clone. Unity's serializer does not support null for custom classes, so
            // Unity's Instantiate gives such a field a new instance.
            if (t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy;
                if (t.IsValueType)
                {
                    copy = RuntimeHelpers.GetObjectValue(v);
                }
                else if (t.GetConstructor(Declared, null, Type.EmptyTypes, null) == null)
                {
                    copy = RuntimeHelpers.GetUninitializedObject(t);
                }
                else
                {
                    copy = Activator.CreateInstance(t, true);
                }
                CopyFieldValues(v, copy, map, depth + 1);
                return copy;
            }
            return v;
        }

        // Gives a copied asset (Material, Mesh, Texture2D...) containers of its own.
        internal static void CopyContainers(Object copy)
        {
            for (Type t = copy.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    object v = f.GetValue(copy);
                    if (v is Array a)
                    {
                        f.SetValue(copy, a.Clone());
                    }
                    else if (v != null && v.GetType().IsGenericType)
                    {
                        Type g = v.GetType().GetGenericTypeDefinition();
                        if (g == typeof(List<>) || g == typeof(Dictionary<,>) || g == typeof(HashSet<>))
                        {
                            f.SetValue(copy, Activator.CreateInstance(v.GetType(), v));
                        }
                    }
                }
            }
        }
    }
}
