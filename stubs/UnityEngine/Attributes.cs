// Stand-in for UnityEngine's script attributes. SerializeField/HideInInspector/NonSerialized steer the engine
// stand-in's serialization (Instantiate copies, serialized-reference auto-fill); RequireComponent makes
// AddComponent add the required components; the others are markers.

namespace UnityEngine
{
    using System;

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    // Marks a method as callable over the network (PUN classic looks methods up by this attribute).
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RPC : Attribute
    {
    }

    // Legacy Flash-export markers (Unity 3.5 - 4.x).
    [AttributeUsage(AttributeTargets.All)]
    public sealed class NotRenamedAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class NotConvertedAttribute : Attribute
    {
    }

    // Not Unity API (internal to the assembly): a stand-in class or field marked with it is skipped by the
    // engine stand-in's serialized-reference auto-fill (e.g. a field that the class defaults itself in Awake).
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field, Inherited = true)]
    internal sealed class NoAutoFillAttribute : Attribute
    {
    }
}
