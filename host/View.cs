// The screen as text: `show` prints each visible widget (active, and not faded out by its own or a
// parent's NGUI alpha) in hierarchy order, then the units the main camera sees with their screen position;
// Find resolves the names the commands use (an object name or a path suffix a/b/c, else the caption of a
// visible button or toggle).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Host
{
    public static class View
    {
        /// <summary>
        /// Builds the full hierarchy path by prepending each ancestor's name until a root is
        /// reached, so a button under Root/Panel yields "Root/Panel/Button"; Find and every printed
        /// line depend on this exact shape.
        /// </summary>
        public static string PathOf(GameObject go)
        {
            StringBuilder sb = new StringBuilder(go.name);
            Transform t = go.transform.parent;
            while (t != null)
            {
                sb.Insert(0, t.name + "/");
                t = t.parent;
            }
            return sb.ToString();
        }

        // The alpha NGUI draws an object with: its own rect's alpha times every parent rect's (widgets and panels).
        public static float Alpha(GameObject go)
        {
            float a = 1f;
            Transform t = go.transform;
            while (t != null)
            {
                // An object can carry several UIRect components, and every one of them multiplies
                // in; a zero alpha anywhere up the chain makes the whole subtree count as hidden.
                UIRect[] rects = t.GetComponents<UIRect>();
                for (int i = 0; i < rects.Length; i++)
                {
                    a *= rects[i].alpha;
                }
                t = t.parent;
            }
            return a;
        }

        /// <summary>
        /// A null object counts as not visible, and an alpha at or below 0.001 counts as faded out,
        /// so nearly transparent widgets are treated as hidden.
        /// </summary>
        public static bool Visible(GameObject go)
        {
            return go != null && go.activeInHierarchy && Alpha(go) > 0.001f;
        }

        /// <summary>
        /// Keeps only the parentless objects from EngineHost.AllObjects; the order of roots, and
        /// therefore of every listing, follows that collection.
        /// </summary>
        public static List<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (go != null && go.transform.parent == null)
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        /// <summary>
        /// Returns the direct children in sibling order, collected into a list before the caller
        /// walks them.
        /// </summary>
        private static IEnumerable<GameObject> Children(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (Transform child in go.transform)
            {
                list.Add(child.gameObject);
            }
            return list;
        }

        // Every object of the scene, depth first, in sibling order.
        public static List<GameObject> Ordered()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in Roots())
            {
                Collect(root, all);
            }
            return all;
        }

        /// <summary>
        /// Pre-order walk: a parent is added before its children, so paths appear top-down.
        /// </summary>
        private static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (GameObject child in Children(go))
            {
                Collect(child, all);
            }
        }

        public static GameObject Find(string name, bool report)
        {
            // Surrounding spaces are trimmed first, then slashes, so " /a/b/ " becomes "a/b".
            name = name.Trim().Trim('/');
            GameObject hidden = null;
            foreach (GameObject go in Ordered())
            {
                string path = PathOf(go);
                // A suffix must start at a slash boundary, so "b/c" matches "Root/a/b/c" but not
                // "Root/ab/c". The first visible match in hierarchy order wins, and the first
                // hidden match is kept only for the report.
                if (path == name || path.EndsWith("/" + name))
                {
                    if (Visible(go))
                    {
                        return go;
                    }
                    if (hidden == null)
                    {
                        hidden = go;
                    }
                }
            }
            // The caption fallback runs only when no path matched at all, so a hidden object with
            // that name blocks a caption match.
            if (hidden == null)
            {
                // No such name: a visible button or toggle whose caption is that text (clones share a name).
                foreach (GameObject go in Ordered())
                {
                    if ((go.GetComponent<UIButton>() != null || go.GetComponent<UIToggle>() != null) && Visible(go)
                        && Caption(go) == " \"" + name + "\"")
                    {
                        return go;
                    }
                }
            }
            if (report)
            {
                if (hidden != null)
                {
                    Console.WriteLine("! " + PathOf(hidden) + " is not visible (inactive or faded out)");
                }
                else
                {
                    Console.WriteLine("! no object '" + name + "'");
                }
            }
            return null;
        }

        /// <summary>
        /// Tries three rules in order: a case-insensitive match on item text, then a match on
        /// itemData's text at the same index, then a numeric index. With items ["Easy","Hard"], the
        /// input "1" gives "Hard" unless some text or data equals "1". Out-of-range or unmatched
        /// input gives null.
        /// </summary>
        public static string MatchItem(List<string> items, IList itemData, string item)
        {
            item = item.Trim();
            for (int i = 0; i < items.Count; i++)
            {
                if (string.Equals(items[i], item, StringComparison.OrdinalIgnoreCase))
                {
                    return items[i];
                }
            }
            if (itemData != null)
            {
                // Data entries beyond items.Count are ignored, because the result is always taken
                // from items.
                for (int i = 0; i < itemData.Count && i < items.Count; i++)
                {
                    if (itemData[i] != null && string.Equals(itemData[i].ToString(), item, StringComparison.OrdinalIgnoreCase))
                    {
                        return items[i];
                    }
                }
            }
            int index;
            if (int.TryParse(item, out index) && index >= 0 && index < items.Count)
            {
                return items[index];
            }
            return null;
        }

        // ---------------------------------------------------------------- show

        public static string Render()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("--- screen (" + Application.loadedLevelName + ", t=" + Time.time.ToString("0.00")
                + (AudioListener.volume == 0f ? ", sound muted" : string.Empty) + ")\n");
            foreach (GameObject root in Roots())
            {
                // Roots start outside any control, so their labels are eligible to print.
                Render(root, false, sb);
            }
            // The units in the main camera's picture, with their owner and screen position (where a tap aims).
            Camera cam = Camera.main;
            foreach (BaseUnit unit in UnityEngine.Object.FindObjectsOfType<BaseUnit>())
            {
                // Without a main camera, Vector3.back has z = -1 and fails the in-front test
                // below, so no units are listed.
                Vector3 p = cam != null ? cam.WorldToScreenPoint(unit.transform.position) : Vector3.back;
                // Positive z means the unit is in front of the camera; x and y must fall inside
                // the screen rectangle in pixels.
                if (p.z > 0f && p.x >= 0f && p.x < Screen.width && p.y >= 0f && p.y < Screen.height)
                {
                    sb.Append("[unit] " + unit.name + " (" + unit.type + ", " + (unit.Owner != null ? unit.Owner.GetPrettyName() : "no owner")
                        + ") at " + Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y) + "\n");
                }
            }
            sb.Append("---\n");
            return sb.ToString();
        }

        private static void Render(GameObject go, bool insideControl, StringBuilder sb)
        {
            // An object that is not visible is skipped together with its whole subtree; its
            // children would fail Visible anyway through activeInHierarchy or the alpha product.
            if (!Visible(go))
            {
                return;
            }
            string line = Describe(go, insideControl, out bool isControl);
            if (line != null)
            {
                sb.Append(line).Append('\n');
            }
            foreach (GameObject child in Children(go))
            {
                // Once inside a control, descendants stay marked, so their labels are not printed
                // separately; they appear in the control's caption instead.
                Render(child, insideControl || isControl, sb);
            }
        }

        private static string Describe(GameObject go, bool insideControl, out bool isControl)
        {
            // The checks run in a fixed order and the first matching component decides the kind.
            // An object with both a toggle and a button prints as a toggle. isControl stays true
            // for every control kind and is cleared only before the label case.
            isControl = true;
            string path = PathOf(go);

            UIInput input = go.GetComponent<UIInput>();
            if (input != null)
            {
                return "[input] " + path + " = \"" + Clean(input.value) + "\"";
            }
            UICustomPopupList custom = go.GetComponent<UICustomPopupList>();
            if (custom != null)
            {
                return "[popup] " + path + " = \"" + Clean(custom.value) + "\"";
            }
            UIPopupList popup = go.GetComponent<UIPopupList>();
            if (popup != null)
            {
                return "[popup] " + path + " = \"" + Clean(popup.value) + "\"";
            }
            UIToggle toggle = go.GetComponent<UIToggle>();
            if (toggle != null)
            {
                return "[toggle] " + path + Caption(go) + " = " + (toggle.value ? "on" : "off");
            }
            UIButton button = go.GetComponent<UIButton>();
            if (button != null)
            {
                return "[button] " + path + Caption(go) + (button.isEnabled ? string.Empty : " (disabled)");
            }
            UIProgressBar bar = go.GetComponent<UIProgressBar>();
            if (bar != null)
            {
                // A slider is a kind of progress bar, so both are caught here and then told apart.
                string kind = bar is UISlider ? "[slider] " : "[progress] ";
                // The invariant culture keeps the decimal point as "." whatever the machine's
                // locale.
                return kind + path + Caption(go) + " = " + bar.value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            }
            isControl = false;
            UILabel label = go.GetComponent<UILabel>();
            // Disabled labels and labels whose cleaned text is empty produce no line, and null is
            // returned.
            if (label != null && !insideControl && label.enabled)
            {
                string text = Clean(label.text);
                if (text.Length > 0)
                {
                    return "[label] " + path + ": \"" + text + "\"";
                }
            }
            return null;
        }

        // The texts of the visible labels under a control, e.g. a button's caption.
        private static string Caption(GameObject go)
        {
            // GetComponentsInChildren includes the object's own labels, and labels are joined with
            // single spaces in hierarchy order.
            List<string> texts = new List<string>();
            foreach (UILabel label in go.GetComponentsInChildren<UILabel>())
            {
                if (label.enabled && Visible(label.gameObject))
                {
                    string t = Clean(label.text);
                    if (t.Length > 0)
                    {
                        texts.Add(t);
                    }
                }
            }
            // An empty result lets callers append the caption unconditionally; otherwise it is `
            // "Play Now"` with a leading space.
            return texts.Count == 0 ? string.Empty : " \"" + string.Join(" ", texts) + "\"";
        }

        private static string Clean(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            // NGUI markup symbols are stripped, and line breaks become " / " so every entry stays
            // on one output line. For example, "Start\nGame" becomes "Start / Game".
            return NGUIText.StripSymbols(text).Replace("\r", string.Empty).Replace("\n", " / ").Trim();
        }
    }
}
