// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent, GUIUtility, Event...) and Gizmos.
// Nothing is drawn and no OnGUI is sent: buttons report not clicked, selections keep their value.

namespace UnityEngine
{
    using System;

    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        Layout = 8,
    }

    public enum FocusType
    {
        Passive = 2
    }

    public sealed class Event
    {
        public static Event current { get; set; } = new Event();

        public EventType type = EventType.Layout;
        public EventType rawType = EventType.Layout;
        public Vector2 mousePosition;
        public int button;

        public EventType GetTypeForControl(int controlID)
        {
            return type;
        }
    }

    public class RectOffset
    {
        public int bottom;

        public RectOffset()
        {
        }
    }

    public class GUIContent
    {
        public string text = "";

        public GUIContent()
        {
        }
    }

    public class GUIStyle
    {
        public float fixedWidth;
        public float fixedHeight;
        public RectOffset margin = new RectOffset();

        public GUIStyle()
        {
        }
    }

    public static class GUIUtility
    {
        private static int nextControl;

        public static int hotControl { get; set; }

        public static int GetControlID(int hint, FocusType focus)
        {
            // A new, ever-rising ID is given on every call, and hint and focus are ignored; in
            // Unity, a control gets the same ID in each event pass.
            return ++nextControl;
        }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static void Box(Rect position, string text, GUIStyle style) { }
        public static bool Button(Rect position, GUIContent content, GUIStyle style) { return false; }
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style) { return selected; }
        public static void BringWindowToFront(int windowID) { }
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUILayout
    {
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return false; }
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options) { return screenRect; }
    }

    public static class GUILayoutUtility
    {
        public static Rect GetLastRect()
        {
            // This is always the 0,0,1,1 rect, which Unity gives only during the Layout event; in
            // later events Unity gives the last control's laid-out rect.
            return new Rect(0f, 0f, 1f, 1f);
        }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
