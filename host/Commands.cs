// The typed commands: the player's hands (click, type, select, key, axis, gestures) and eyes (show).
// After each command one frame runs; `wait S` runs S simulated seconds of frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace Host
{
    public class Commands
    {
        public const string Help =
            "  wait S              run frames for S simulated seconds\n" +
            "  click NAME          NGUI click (OnClick) on the visible object of that name or path suffix (a/b/c), or the caption it shows\n" +
            "  type NAME TEXT      set an input's value, then submit it\n" +
            "  select NAME ITEM    choose an item of a popup list\n" +
            "  key KEY             press and release a key (KeyCode name, e.g. Escape, F9, M)\n" +
            "  axis NAME VALUE     hold an input axis (0 releases it)\n" +
            "  tap X Y | drag X1 Y1 X2 Y2 | pinch D   screen gestures\n" +
            "  show                print the screen: each visible widget's path and text, in order\n" +
            "  quit";

        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public int Run(TextReader input)
        {
            // When the game has already quit, no line is read at all.
            if (QuitCheck())
            {
                return 0;
            }
            string line;
            while ((line = input.ReadLine()) != null)
            {
                // Each line is trimmed first, so indented lines and lines that hold only spaces
                // are handled like any other. Empty lines and lines starting with # are skipped
                // without running a frame.
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                // Each command is echoed with "> " so that the output can be read next to the
                // commands that produced it.
                Console.WriteLine("> " + line);
                bool keepGoing;
                try
                {
                    keepGoing = Execute(line);
                }
                catch (Exception e)
                {
                    // A failing command is printed with "! " and its exception type, and the run
                    // goes on with the next line. Examples are an unparsable number, an unknown
                    // key name or too few gesture numbers.
                    Console.WriteLine("! " + e.GetType().Name + ": " + e.Message);
                    keepGoing = true;
                }
                // The run stops after quit or exit, or when the game asks to quit during the
                // command's frames. Run returns 0 on every path, including end of input.
                if (!keepGoing || QuitCheck())
                {
                    return 0;
                }
            }
            return 0;
        }

        private static bool QuitCheck()
        {
            if (EngineHost.QuitRequested)
            {
                Console.WriteLine("(the game quit)");
                return true;
            }
            return false;
        }

        // Returns false on quit.
        private bool Execute(string line)
        {
            // Only the verb is lowercased, so "CLICK Ok" works. The unknown-verb message still
            // echoes the verb as it was typed.
            string verb = FirstWord(line, out string rest);
            switch (verb.ToLowerInvariant())
            {
                case "quit":
                case "exit":
                    return false;
                case "help":
                    Console.WriteLine(Help);
                    return true;
                case "wait":
                    // wait runs its own frames and returns at once, so no extra frame is added
                    // after it.
                    EngineHost.Run(ParseFloat(rest));
                    return true;
                case "show":
                    // show renders without stepping, so looking at the screen never advances the
                    // game.
                    Console.Write(View.Render());
                    return true;
                case "click":
                    Click(rest);
                    // click, type, select, key and axis break out of the switch to reach the
                    // single frame at the end. That frame lets the game react to the change.
                    break;
                case "type":
                {
                    string name = FirstWord(rest, out string text);
                    Type(name, text);
                    break;
                }
                case "select":
                {
                    string name = FirstWord(rest, out string item);
                    Select(name, item);
                    break;
                }
                case "key":
                    // The key name is parsed ignoring case, so "escape" and "Escape" both work. An
                    // unknown name throws, and Run reports it.
                    EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest.Trim(), true));
                    break;
                case "axis":
                {
                    string name = FirstWord(rest, out string value);
                    EngineHost.SetAxis(name, ParseFloat(value));
                    break;
                }
                case "tap":
                {
                    // The gestures step their own frames and so return instead of breaking.
                    float[] v = ParseFloats(rest, 2);
                    Tap(new Vector3(v[0], v[1], 0f));
                    return true;
                }
                case "drag":
                {
                    float[] v = ParseFloats(rest, 4);
                    Drag(new Vector3(v[0], v[1], 0f), new Vector3(v[2], v[3], 0f));
                    return true;
                }
                case "pinch":
                    Pinch(ParseFloat(rest));
                    return true;
                default:
                    // An unknown verb runs no frame.
                    Console.WriteLine("? unknown command '" + verb + "' (help lists them)");
                    return true;
            }
            EngineHost.Step();
            return true;
        }

        /// <summary>
        /// FirstWord splits only at the first space and trims both parts. "type Name hello world"
        /// gives "Name" and the text "hello world". Without a space the rest is empty.
        /// </summary>
        private static string FirstWord(string s, out string rest)
        {
            s = s.Trim();
            int i = s.IndexOf(' ');
            if (i < 0)
            {
                rest = string.Empty;
                return s;
            }
            rest = s.Substring(i + 1).Trim();
            return s.Substring(0, i);
        }

        private static float ParseFloat(string s)
        {
            // Parsing uses the invariant culture, so the decimal point is always "."; an empty
            // string throws. NumberStyles.Float also accepts a sign and an exponent.
            return float.Parse(s.Trim(), NumberStyles.Float, Inv);
        }

        private static float[] ParseFloats(string s, int count)
        {
            // The numbers may be separated by spaces or tabs, and numbers beyond count are
            // ignored. "tap 10 20 30" taps at (10, 20).
            string[] parts = s.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < count)
            {
                throw new ArgumentException("needs " + count + " numbers");
            }
            float[] v = new float[count];
            for (int i = 0; i < count; i++)
            {
                v[i] = ParseFloat(parts[i]);
            }
            return v;
        }

        // ---------------------------------------------------------------- hands

        private static void Click(string name)
        {
            GameObject go = View.Find(name, true);
            if (go == null)
            {
                // When no object matches, nothing is clicked, but the command's frame still runs.
                return;
            }
            // The pointer is over what it clicks: NGUI's hovered object is the clicked one.
            UICamera.hoveredObject = go;
            // The selected object is set as well, so the clicked object is both hovered and
            // selected when OnClick is sent.
            UICamera.selectedObject = go;
            // DontRequireReceiver lets a click on an object without an OnClick handler pass
            // without an error.
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        private static void Type(string name, string text)
        {
            GameObject go = View.Find(name, true);
            if (go == null)
            {
                return;
            }
            UIInput input = go.GetComponent<UIInput>();
            if (input == null)
            {
                // The name may point at the input itself or at an object holding it below, such as
                // a frame around the field.
                input = go.GetComponentInChildren<UIInput>();
            }
            if (input == null)
            {
                Console.WriteLine("! " + View.PathOf(go) + " is not an input");
                return;
            }
            // The input is marked selected while its value is set and submitted, and deselected
            // afterwards.
            UICamera.selectedObject = input.gameObject;
            input.isSelected = true;
            input.value = text;
            // Enter: the submit listeners run with the typed value.
            input.Submit();
            input.isSelected = false;
        }

        private static void Select(string name, string item)
        {
            GameObject go = View.Find(name, true);
            if (go == null)
            {
                return;
            }
            // A custom popup list is checked before a plain UIPopupList, so an object with both
            // takes the custom path.
            UICustomPopupList custom = go.GetComponent<UICustomPopupList>();
            if (custom != null)
            {
                // View.MatchItem gets the items and their data. On no match, the error lists every
                // item, joined with " | ", to show what could have been typed.
                string chosen = View.MatchItem(custom.items, custom.itemData, item);
                if (chosen == null)
                {
                    Console.WriteLine("! no item '" + item + "' in " + View.PathOf(go) + " (" + string.Join(" | ", custom.items) + ")");
                    return;
                }
                custom.value = chosen;
                return;
            }
            UIPopupList popup = go.GetComponent<UIPopupList>();
            if (popup != null)
            {
                string chosen = View.MatchItem(popup.items, popup.itemData, item);
                if (chosen == null)
                {
                    Console.WriteLine("! no item '" + item + "' in " + View.PathOf(go) + " (" + string.Join(" | ", popup.items) + ")");
                    return;
                }
                popup.value = chosen;
                return;
            }
            Console.WriteLine("! " + View.PathOf(go) + " is not a popup list");
        }

        // A tap: the mouse (or one finger) goes down and up at the same point.
        private static void Tap(Vector3 p)
        {
            // The mouse button and a single touch are both set, so code reading either input sees
            // the tap. The tap takes three frames: down, up, then no touches, so later frames see
            // no finger resting.
            EngineHost.SetMouse(p, 0, true);
            EngineHost.SetTouches(new Touch[] { MakeTouch(0, p, Vector2.zero, TouchPhase.Began) });
            EngineHost.Step();
            EngineHost.SetMouse(p, 0, false);
            EngineHost.SetTouches(new Touch[] { MakeTouch(0, p, Vector2.zero, TouchPhase.Ended) });
            EngineHost.Step();
            EngineHost.SetTouches(new Touch[0]);
            EngineHost.Step();
        }

        // A drag: down at the first point, moved over a few frames, released at the second.
        private static void Drag(Vector3 a, Vector3 b)
        {
            // A drag takes nine frames: one down, six moves, one up and one with no touches. For
            // example, from (0,0) to (60,0) the moves land at x = 10, 20, … 60.
            const int steps = 6;
            EngineHost.SetMouse(a, 0, true);
            EngineHost.SetTouches(new Touch[] { MakeTouch(0, a, Vector2.zero, TouchPhase.Began) });
            EngineHost.Step();
            Vector3 last = a;
            for (int i = 1; i <= steps; i++)
            {
                Vector3 p = Vector3.Lerp(a, b, i / (float)steps);
                EngineHost.SetMouse(p, 0, true);
                // deltaPosition is the move since the previous frame, 10 pixels per step in the
                // example above. It is not measured from the start point.
                EngineHost.SetTouches(new Touch[] { MakeTouch(0, p, new Vector2(p.x - last.x, p.y - last.y), TouchPhase.Moved) });
                EngineHost.Step();
                last = p;
            }
            EngineHost.SetMouse(b, 0, false);
            EngineHost.SetTouches(new Touch[] { MakeTouch(0, b, Vector2.zero, TouchPhase.Ended) });
            EngineHost.Step();
            EngineHost.SetTouches(new Touch[0]);
            EngineHost.Step();
        }

        // A pinch: two fingers around the screen centre move apart (D > 0) or together (D < 0) by D pixels.
        private static void Pinch(float d)
        {
            const int steps = 6;
            // The two fingers start 100 pixels apart, level with each other around the screen
            // centre.
            Vector2 c = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            float start = 100f;
            // The final gap is kept at 10 pixels or more, so the fingers never cross. "pinch 50"
            // widens the gap from 100 to 150, while "pinch -200" narrows it only to 10.
            float end = Mathf.Max(10f, start + d);
            Vector2 l0 = c + new Vector2(-start / 2f, 0f);
            Vector2 r0 = c + new Vector2(start / 2f, 0f);
            EngineHost.SetTouches(new Touch[] { MakeTouch(0, l0, Vector2.zero, TouchPhase.Began), MakeTouch(1, r0, Vector2.zero, TouchPhase.Began) });
            EngineHost.Step();
            Vector2 lastL = l0;
            Vector2 lastR = r0;
            for (int i = 1; i <= steps; i++)
            {
                // Each of the six steps moves both fingers symmetrically. With d = 50 each finger
                // moves about 4.17 pixels per step.
                float gap = Mathf.Lerp(start, end, i / (float)steps);
                Vector2 l = c + new Vector2(-gap / 2f, 0f);
                Vector2 r = c + new Vector2(gap / 2f, 0f);
                EngineHost.SetTouches(new Touch[] { MakeTouch(0, l, l - lastL, TouchPhase.Moved), MakeTouch(1, r, r - lastR, TouchPhase.Moved) });
                EngineHost.Step();
                lastL = l;
                lastR = r;
            }
            // The fingers are released where they last stood, then one frame with no touches
            // follows, for nine frames in all.
            EngineHost.SetTouches(new Touch[] { MakeTouch(0, lastL, Vector2.zero, TouchPhase.Ended), MakeTouch(1, lastR, Vector2.zero, TouchPhase.Ended) });
            EngineHost.Step();
            EngineHost.SetTouches(new Touch[0]);
            EngineHost.Step();
        }

        private static Touch MakeTouch(int finger, Vector2 position, Vector2 delta, TouchPhase phase)
        {
            Touch t = new Touch();
            t.fingerId = finger;
            t.position = position;
            t.deltaPosition = delta;
            // deltaTime is taken from EngineHost.FrameTime, the simulated frame length. Every
            // touch reports tapCount 1 and Vector2.zero as its delta outside the move phase.
            t.deltaTime = EngineHost.FrameTime;
            t.phase = phase;
            t.tapCount = 1;
            return t;
        }
    }
}
