// Stand-in for UnityEngine.Input: keys, mouse buttons and position, axes/buttons and touches as set by
// EngineHost.PressKey/SetMouse/SetAxis/SetTouches. A key press is down in the next frame and up in the one after.

namespace UnityEngine
{
    using System.Collections.Generic;

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Ended = 3
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly List<KeyCode> pendingKeys = new List<KeyCode>();
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly Dictionary<string, float> frameAxes = new Dictionary<string, float>();
        private static readonly bool[] mouseHeld = new bool[3];
        private static readonly bool[] mouseDown = new bool[3];
        private static readonly bool[] mouseUp = new bool[3];
        private static readonly bool[] pendingMouseDown = new bool[3];
        private static readonly bool[] pendingMouseUp = new bool[3];
        private static Vector3 mousePos;
        private static Touch[] touchList = new Touch[0];

        internal static void Press(KeyCode key)
        {
            pendingKeys.Add(key);
        }

        internal static void SetMouse(Vector3 position, int button, bool isDown)
        {
            mousePos = position;
            if (button < 0 || button > 2)
            {
                return;
            }
            if (isDown)
            {
                pendingMouseDown[button] = true;
            }
            else if (mouseHeld[button] || pendingMouseDown[button])
            {
                pendingMouseUp[button] = true;
            }
        }

        internal static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        internal static void SetTouches(Touch[] touches)
        {
            touchList = touches ?? new Touch[0];
        }

        internal static void ResetState()
        {
            pendingKeys.Clear();
            held.Clear();
            down.Clear();
            up.Clear();
            axes.Clear();
            frameAxes.Clear();
            for (int i = 0; i < 3; i++)
            {
                mouseHeld[i] = mouseDown[i] = mouseUp[i] = pendingMouseDown[i] = pendingMouseUp[i] = false;
            }
            mousePos = Vector3.zero;
            touchList = new Touch[0];
        }

        // Called at the start of each frame: last frame's presses are released, pending presses go down.
        internal static void BeginFrame()
        {
            up.Clear();
            foreach (KeyCode k in down)
            {
                held.Remove(k);
                up.Add(k);
            }
            down.Clear();
            foreach (KeyCode k in pendingKeys)
            {
                down.Add(k);
                held.Add(k);
            }
            pendingKeys.Clear();
            for (int b = 0; b < 3; b++)
            {
                mouseDown[b] = false;
                mouseUp[b] = false;
                if (pendingMouseDown[b])
                {
                    pendingMouseDown[b] = false;
                    if (!mouseHeld[b])
                    {
                        mouseHeld[b] = true;
                        mouseDown[b] = true;
                    }
                }
                else if (pendingMouseUp[b])
                {
                    pendingMouseUp[b] = false;
                    if (mouseHeld[b])
                    {
                        mouseHeld[b] = false;
                        mouseUp[b] = true;
                    }
                }
            }
            frameAxes.Clear();
            foreach (KeyValuePair<string, float> p in axes)
            {
                frameAxes[p.Key] = p.Value;
            }
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key) || (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2 && mouseHeld[key - KeyCode.Mouse0]);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key) || (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2 && mouseDown[key - KeyCode.Mouse0]);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key) || (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2 && mouseUp[key - KeyCode.Mouse0]);
        }

        public static bool anyKeyDown
        {
            get { return down.Count > 0 || mouseDown[0] || mouseDown[1] || mouseDown[2]; }
        }

        public static float GetAxis(string axisName)
        {
            float v;
            // An axis name with no value copied in at the start of the frame reads as 0 here,
            // while Unity throws an ArgumentException for an axis not set up in its input manager.
            return frameAxes.TryGetValue(axisName, out v) ? v : 0f;
        }

        // A button is held while its axis value (set with EngineHost.SetAxis) is not zero.
        public static bool GetButton(string buttonName)
        {
            return GetAxis(buttonName) != 0f;
        }

        public static bool GetMouseButton(int button)
        {
            return button >= 0 && button < 3 && mouseHeld[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button >= 0 && button < 3 && mouseDown[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button >= 0 && button < 3 && mouseUp[button];
        }

        public static Vector3 mousePosition
        {
            get { return mousePos; }
        }

        public static int touchCount
        {
            get { return touchList.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touchList[index];
        }
    }
}
