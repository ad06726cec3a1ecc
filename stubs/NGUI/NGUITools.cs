// Stand-in for NGUI's static helpers NGUITools (children, activity, parent search), NGUIMath (widget
// bounds, colour from an int) and NGUIText (markup parsing and stripping).
using System.Text;
using UnityEngine;

public static class NGUITools
{
    // A new empty child under the parent, at its origin and on its layer.
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(parent, go);
        return go;
    }

    // A copy of the prefab, put under the parent at its origin and on its layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        if (prefab == null) return AddChild(parent);
        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        Attach(parent, go);
        return go;
    }

    private static void Attach(GameObject parent, GameObject go)
    {
        if (go == null || parent == null) return;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    // The component on the object or on the nearest parent that has one.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go != null ? FindInParents<T>(go.transform) : null;
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }
}

public static class NGUIMath
{
    // RGBA packed as 0xRRGGBBAA.
    public static Color IntToColor(int val)
    {
        const float inv = 1f / 255f;
        return new Color(inv * ((val >> 24) & 0xFF), inv * ((val >> 16) & 0xFF), inv * ((val >> 8) & 0xFF), inv * (val & 0xFF));
    }

    // World-space bounds of the enabled widgets on the transform and below it.
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        return Calculate(trans, null);
    }

    // The same bounds in the transform's local space.
    public static Bounds CalculateRelativeWidgetBounds(Transform trans)
    {
        return Calculate(trans, trans);
    }

    private static Bounds Calculate(Transform content, Transform space)
    {
        if (content == null) return new Bounds(Vector3.zero, Vector3.zero);
        UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>();
        bool any = false;
        Bounds b = new Bounds(Vector3.zero, Vector3.zero);
        for (int i = 0; i < widgets.Length; ++i)
        {
            UIWidget w = widgets[i];
            if (w == null || !w.enabled) continue;
            Vector3[] corners = w.worldCorners;
            for (int j = 0; j < 4; ++j)
            {
                Vector3 v = space != null ? space.InverseTransformPoint(corners[j]) : corners[j];
                if (!any)
                {
                    b = new Bounds(v, Vector3.zero);
                    any = true;
                }
                else b.Encapsulate(v);
            }
        }
        if (!any) return new Bounds(space != null ? Vector3.zero : content.position, Vector3.zero);
        return b;
    }
}

public static class NGUIText
{
    // Length of the markup symbol at index (0 if none). link is the address for [url=...], "" for [/url],
    // null for other symbols. Symbols: [-], [b] [i] [u] [s] [c] [sub] [sup] and their closings, [url=..],
    // [/url], and colours [AA], [RRGGBB], [RRGGBBAA].
    public static int ParseSymbol(string text, int index, out string link)
    {
        link = null;
        if (text == null || index < 0 || index >= text.Length || text[index] != '[') return 0;
        int close = text.IndexOf(']', index + 1);
        if (close < 0) return 0;
        string inner = text.Substring(index + 1, close - index - 1);
        int len = close - index + 1;
        switch (inner)
        {
            case "-": case "b": case "/b": case "i": case "/i": case "u": case "/u": case "s": case "/s":
            case "c": case "/c": case "sub": case "/sub": case "sup": case "/sup":
                return len;
            case "/url":
                link = "";
                return len;
        }
        if (inner.StartsWith("url=", System.StringComparison.Ordinal))
        {
            link = inner.Substring(4);
            return len;
        }
        if (inner.Length == 2 || inner.Length == 6 || inner.Length == 8)
        {
            for (int i = 0; i < inner.Length; ++i)
            {
                if (!System.Uri.IsHexDigit(inner[i])) return 0;
            }
            return len;
        }
        return 0;
    }

    public static string StripSymbols(string text)
    {
        if (string.IsNullOrEmpty(text)) return text;
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length;)
        {
            string link;
            int len = ParseSymbol(text, i, out link);
            if (len > 0)
            {
                i += len;
                continue;
            }
            sb.Append(text[i++]);
        }
        return sb.ToString();
    }
}
