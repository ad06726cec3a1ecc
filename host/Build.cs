// Helpers for the scene and prefab builders: what the Unity editor's inspector does when a scene is
// saved (set a serialized field, place a widget under its panel, bind a button's onClick).
using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static class Build
    {
        /// <summary>
        /// DeclaredOnly makes each GetField look at one type alone, and NonPublic with it finds
        /// private fields, so FieldOf can walk the base types itself and reach a private field
        /// declared on a base class.
        /// </summary>
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // ---------------------------------------------------------------- serialized fields

        public static FieldInfo FieldOf(Type type, string field)
        {
            // The walk starts at the runtime type and climbs to object; the first type that
            // declares the name wins, so a derived field hides a base field of the same name.
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, Members);
                if (f != null)
                {
                    return f;
                }
            }
            // A misspelt or absent field name fails here with the owner's type name, instead of
            // being skipped.
            throw new MissingFieldException(type.Name, field);
        }

        public static void Set(object owner, string field, object value)
        {
            // The runtime type of owner is searched, not the static type; SetValue throws if value
            // does not fit the field's type.
            FieldOf(owner.GetType(), field).SetValue(owner, value);
        }

        public static T Get<T>(object owner, string field)
        {
            object v = FieldOf(owner.GetType(), field).GetValue(owner);
            // A destroyed Unity object reads as null, as in Unity.
            if (v is UnityEngine.Object && (UnityEngine.Object)v == null)
            {
                return default(T);
            }
            // A value of another type reads as default instead of throwing: Get<UIButton> on a
            // field that holds a UILabel returns null.
            return v is T ? (T)v : default(T);
        }

        // A reference the scene leaves empty (None in the inspector), filled by the code at run time. The
        // engine fills empty serialized references with blank children when the scene is done; a destroyed
        // object reads as null to the code, as an unset reference does, and keeps the field from being filled.
        public static void Unset(Component owner, string field)
        {
            Type type = FieldOf(owner.GetType(), field).FieldType;
            Set(owner, field, Destroyed(type));
        }

        private static GameObject unsetHolder;
        private static readonly System.Collections.Generic.Dictionary<Type, UnityEngine.Object> destroyed = new System.Collections.Generic.Dictionary<Type, UnityEngine.Object>();

        private static UnityEngine.Object Destroyed(Type type)
        {
            UnityEngine.Object obj;
            if (destroyed.TryGetValue(type, out obj))
            {
                return obj;
            }
            // The Unity null check also rebuilds the holder if it was destroyed, for example when
            // a scene was unloaded.
            if (unsetHolder == null)
            {
                unsetHolder = new GameObject("unset");
                // The holder is inactive, so the child made below is inactive in the hierarchy and
                // a MonoBehaviour added to it is not awakened before it is destroyed.
                unsetHolder.SetActive(false);
            }
            GameObject go = new GameObject(type.Name);
            go.transform.parent = unsetHolder.transform;
            obj = type == typeof(GameObject) ? (UnityEngine.Object)go : go.AddComponent(type);
            // Destroying go also destroys the component on it; the reference kept in the
            // dictionary stays non-null in C#, which is what lets it fill the field.
            UnityEngine.Object.DestroyImmediate(go);
            destroyed[type] = obj;
            return obj;
        }

        // ---------------------------------------------------------------- objects

        public static GameObject Root(string name, bool active = true)
        {
            GameObject go = new GameObject(name);
            // Deactivated before any parenting or components, so nothing added later is awakened
            // until the object is activated.
            if (!active)
            {
                go.SetActive(false);
            }
            return go;
        }

        public static GameObject Child(GameObject parent, string name, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (!active)
            {
                go.SetActive(false);
            }
            Place(go, parent);
            return go;
        }

        public static void Place(GameObject go, GameObject parent)
        {
            // Assigning transform.parent keeps the world position, so the three resets below are
            // what put the child at its parent's origin with no rotation and unit scale.
            go.transform.parent = parent != null ? parent.transform : null;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            if (parent != null)
            {
                // Only this object takes the parent's layer; its existing children keep theirs.
                go.layer = parent.layer;
            }
        }

        public static T Add<T>(GameObject go) where T : Component
        {
            // Add is idempotent: a second call returns the component already there, so repeated
            // dressing does not stack colliders or widgets.
            T c = go.GetComponent<T>();
            return c != null ? c : go.AddComponent<T>();
        }

        // The component a serialized field points at: the child the engine auto-filled for it, or a new
        // child named after the field; placed under `under` (the owner's object if null).
        public static T Ref<T>(Component owner, string field, GameObject under = null) where T : Component
        {
            T c = Get<T>(owner, field);
            GameObject parent = under != null ? under : owner.gameObject;
            if (c == null)
            {
                GameObject go = Child(parent, field);
                c = Add<T>(go);
                Set(owner, field, c);
            }
            else if (c.gameObject != owner.gameObject && c.transform.parent != parent.transform)
            {
                Place(c.gameObject, parent);
            }
            return c;
        }

        public static GameObject RefObject(Component owner, string field, GameObject under = null)
        {
            GameObject go = Get<GameObject>(owner, field);
            GameObject parent = under != null ? under : owner.gameObject;
            // Same rules as Ref, for a field that holds a GameObject.
            if (go == null)
            {
                go = Child(parent, field);
                Set(owner, field, go);
            }
            else if (go != owner.gameObject && go.transform.parent != parent.transform)
            {
                Place(go, parent);
            }
            return go;
        }

        // ---------------------------------------------------------------- widgets

        public static UILabel Label(GameObject parent, string name, string text)
        {
            UILabel label = Add<UILabel>(Child(parent, name));
            label.text = text;
            return label;
        }

        // A label that the scene localises with NGUI's UILocalize.
        public static UILabel Label(GameObject parent, string name, ELocalizeKey key)
        {
            // The text is set from the key at once, so the label shows text before UILocalize
            // runs.
            UILabel label = Label(parent, name, GUIString.LocalizeKey2GuiString(key));
            UILocalize localize = Add<UILocalize>(label.gameObject);
            localize.key = key;
            return label;
        }

        public static UILabel SetText(UILabel label, string text)
        {
            label.text = text;
            return label;
        }

        // An NGUI button: collider for the click, and its caption as a child label.
        public static UIButton Button(GameObject parent, string name, string caption)
        {
            GameObject go = Child(parent, name);
            UIButton button = Add<UIButton>(go);
            Dress(button, caption);
            return button;
        }

        public static UIButton Button(GameObject parent, string name, ELocalizeKey caption)
        {
            // A null caption makes Dress skip its label, so the localised label below is the only
            // child named Label.
            UIButton button = Button(parent, name, null);
            Label(button.gameObject, "Label", caption);
            return button;
        }

        public static UIButton ButtonRef(Component owner, string field, GameObject under, string caption)
        {
            UIButton button = Ref<UIButton>(owner, field, under);
            Dress(button, caption);
            return button;
        }

        public static UIButton ButtonRef(Component owner, string field, GameObject under, ELocalizeKey caption)
        {
            UIButton button = Ref<UIButton>(owner, field, under);
            Dress(button, null);
            Label(button.gameObject, "Label", caption);
            return button;
        }

        private static void Dress(UIButton button, string caption)
        {
            Add<BoxCollider>(button.gameObject);
            Add<UIWidget>(button.gameObject);
            // Without a caption the button gets its collider and widget but no label child.
            if (caption != null)
            {
                Label(button.gameObject, "Label", caption);
            }
        }

        public static UIInput Input(UIInput input, string defaultText)
        {
            Add<BoxCollider>(input.gameObject);
            Add<UIWidget>(input.gameObject);
            // An existing label is kept; only a missing one gets a new child Label.
            if (input.label == null)
            {
                input.label = Add<UILabel>(Child(input.gameObject, "Label"));
            }
            // A null default text is stored as an empty string.
            input.defaultText = defaultText ?? string.Empty;
            return input;
        }

        public static UIInput InputRef(Component owner, string field, GameObject under, string defaultText)
        {
            return Input(Ref<UIInput>(owner, field, under), defaultText);
        }

        public static UIToggle Toggle(UIToggle toggle, string caption)
        {
            Add<BoxCollider>(toggle.gameObject);
            Add<UIWidget>(toggle.gameObject);
            if (caption != null)
            {
                Label(toggle.gameObject, "Label", caption);
            }
            return toggle;
        }

        // A popup list filled from an enum by the game's own UIPopUpListSelection (as the scene has it).
        public static UICustomPopupList PopupRef(Component owner, string field, GameObject under, Type enumType)
        {
            UICustomPopupList popup = Ref<UICustomPopupList>(owner, field, under);
            Add<BoxCollider>(popup.gameObject);
            // With a null enumType the popup keeps whatever items it already had.
            if (enumType != null)
            {
                UIPopUpListSelection selection = Add<UIPopUpListSelection>(popup.gameObject);
                selection.enumTypeName = enumType.FullName;
                // The items as the scene saved them (UIPopUpListSelection fills the same list again at Start).
                popup.items.Clear();
                popup.itemData.Clear();
                foreach (object value in Enum.GetValues(enumType))
                {
                    popup.items.Add(((Enum)value).LocalizedToString());
                    popup.itemData.Add(value);
                }
            }
            return popup;
        }

        // A panel faded in and out by NGUI's TweenAlpha: shown (alpha 1) or hidden (alpha 0) at start.
        public static TweenAlpha Fader(GameObject go, bool shown)
        {
            // An existing UIRect is reused; only an object without one gets a UIWidget to carry
            // the alpha.
            UIRect rect = go.GetComponent<UIRect>();
            if (rect == null)
            {
                rect = go.AddComponent<UIWidget>();
            }
            rect.alpha = shown ? 1f : 0f;
            TweenAlpha tween = Add<TweenAlpha>(go);
            tween.from = 0f;
            tween.to = 1f;
            tween.duration = 0.3f;
            // The tween starts disabled so it does not play on its own; with shown false the panel
            // sits at alpha 0 until the tween runs from 0 to 1 over 0.3 seconds.
            tween.enabled = false;
            return tween;
        }

        public static TweenAlpha FaderRef(Component owner, string field, GameObject under, string name, bool shown)
        {
            TweenAlpha tween = Ref<TweenAlpha>(owner, field, under);
            // A null name keeps the name the object already has, which for a new child is the
            // field name.
            if (name != null)
            {
                tween.gameObject.name = name;
            }
            return Fader(tween.gameObject, shown);
        }

        public static void OnClick(UIButton button, EventDelegate.Callback callback)
        {
            // onClick is appended to, so each call adds one more delegate and they run in the
            // order added.
            button.onClick.Add(new EventDelegate(callback));
        }

        public static void Hide(Component c)
        {
            // Only the alpha changes and the object stays active; a component whose object has no
            // UIRect is left as it is.
            UIRect rect = c.GetComponent<UIRect>();
            if (rect != null)
            {
                rect.alpha = 0f;
            }
        }
    }
}
