// Stand-in for NGUI's UIGrid (fixed cells) and UITable (cells sized by the children's widget bounds):
// Reposition orders the active children by name (or onCustomSort) and sets their local positions in rows
// (or columns); repositionNow repositions on the next Update. Draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool repositionNow = false;
    public System.Comparison<Transform> onCustomSort;

    // The children to lay out, in order.
    public List<Transform> GetChildList()
    {
        return SortedChildren(transform, hideInactive, onCustomSort);
    }

    internal static List<Transform> SortedChildren(Transform parent, bool hideInactive, System.Comparison<Transform> custom)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < parent.childCount; ++i)
        {
            Transform t = parent.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        // A stable sort, so equal keys keep the hierarchy order.
        System.Comparison<Transform> cmp = custom ?? ((a, b) => string.CompareOrdinal(a.name, b.name));
        List<KeyValuePair<int, Transform>> keyed = new List<KeyValuePair<int, Transform>>();
        for (int i = 0; i < list.Count; ++i) keyed.Add(new KeyValuePair<int, Transform>(i, list[i]));
        keyed.Sort((a, b) =>
        {
            int c = cmp(a.Value, b.Value);
            return c != 0 ? c : a.Key.CompareTo(b.Key);
        });
        for (int i = 0; i < keyed.Count; ++i) list[i] = keyed[i].Value;
        return list;
    }

    // Cell (x, y) of the i-th child; lines hold maxPerLine children (0: one line).
    public virtual void Reposition()
    {
        repositionNow = false;
        List<Transform> list = GetChildList();
        int x = 0, y = 0;
        for (int i = 0; i < list.Count; ++i)
        {
            Transform t = list[i];
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }

    protected virtual void Start()
    {
        Reposition();
    }

    protected virtual void Update()
    {
        if (repositionNow) Reposition();
    }
}

public class UITable : UIWidgetContainer
{
    public enum Direction
    {
        Down,
        Up,
    }

    // Children per row (0: all in one row).
    public int columns = 0;
    public Direction direction = Direction.Down;
    public Vector2 padding = Vector2.zero;
    public bool hideInactive = true;
    public bool repositionNow = false;
    public System.Comparison<Transform> onCustomSort;

    public List<Transform> GetChildList()
    {
        return UIGrid.SortedChildren(transform, hideInactive, onCustomSort);
    }

    // Each column is as wide as its widest child and each row as tall as its tallest; a child's widget
    // bounds start at its cell's top-left corner (bottom-left going up), with padding around each cell.
    public virtual void Reposition()
    {
        repositionNow = false;
        List<Transform> list = GetChildList();
        int count = list.Count;
        if (count == 0) return;
        int cols = columns > 0 ? columns : count;
        int rows = (count + cols - 1) / cols;
        Bounds[] bounds = new Bounds[count];
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[rows];
        for (int i = 0; i < count; ++i)
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(list[i]);
            Vector3 s = list[i].localScale;
            b = new Bounds(new Vector3(b.center.x * s.x, b.center.y * s.y, b.center.z * s.z), new Vector3(Mathf.Abs(b.size.x * s.x), Mathf.Abs(b.size.y * s.y), Mathf.Abs(b.size.z * s.z)));
            bounds[i] = b;
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], b.size.x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], b.size.y);
        }
        float y = 0f;
        for (int r = 0; r < rows; ++r)
        {
            float x = 0f;
            for (int c = 0; c < cols; ++c)
            {
                int i = r * cols + c;
                if (i >= count) break;
                Transform t = list[i];
                Bounds b = bounds[i];
                float px = x + padding.x - b.min.x;
                float py = direction == Direction.Down ? -(y + padding.y) - b.max.y : y + padding.y - b.min.y;
                t.localPosition = new Vector3(px, py, t.localPosition.z);
                x += colWidth[c] + 2f * padding.x;
            }
            y += rowHeight[r] + 2f * padding.y;
        }
    }

    protected virtual void Start()
    {
        Reposition();
    }

    protected virtual void Update()
    {
        if (repositionNow) Reposition();
    }
}
