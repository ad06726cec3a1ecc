/*
 * Wraps a Bounds and builds the four edges of its rectangle in the x/z plane, storing world z as
 * each Point's y. It also provides static comparers for sorting Points by x or y, ascending or
 * descending. Values within Mathf.Approximately of each other count as equal.
 */
using System.Collections.Generic;
using UnityEngine;

public struct LicenseBounds
{
    // this will return all Vector3.zero if we don't setup via constructor
    public Bounds bounds;
    public List<LineSegment> edges;

    /// <summary>
    /// The edges form a closed loop in which each segment ends where the next begins: the min-x
    /// side going up, then max-z, then max-x going down, then min-z back to the start.
    /// </summary>
    public LicenseBounds(Bounds b) {
        bounds = b;
        edges = new List<LineSegment>();
        LineSegment segment0;
        segment0.p0 = new Point(b.min.x, b.min.z);
        segment0.p1 = new Point(b.min.x, b.max.z);
        edges.Add(segment0);

        LineSegment segment1;
        segment1.p0 = new Point(b.min.x, b.max.z);
        segment1.p1 = new Point(b.max.x, b.max.z);
        edges.Add(segment1);

        LineSegment segment2;
        segment2.p0 = new Point(b.max.x, b.max.z);
        segment2.p1 = new Point(b.max.x, b.min.z);
        edges.Add(segment2);

        LineSegment segment3;
        segment3.p0 = new Point(b.max.x, b.min.z);
        segment3.p1 = new Point(b.min.x, b.min.z);
        edges.Add(segment3);
    }

    public static int AscendingXComparer(Point first, Point second) {
        // Near-equal x values return 0, so their relative order after a sort is not fixed.
        if (Mathf.Approximately(first.P.x, second.P.x)) {
            return 0;
        }
        if (first.P.x < second.P.x) {
            return -1;
        }
        return 1;
    }

    /// <summary>
    /// Mirrors AscendingXComparer with the sign reversed.
    /// </summary>
    public static int DecendingXComparer(Point first, Point second)
    {
        if (Mathf.Approximately(first.P.x, second.P.x))
        {
            return 0;
        }
        if (first.P.x > second.P.x)
        {
            return -1;
        }
        return 1;
    }

    public static int AscendingYComparer(Point first, Point second) {
        if (Mathf.Approximately(first.P.y, second.P.y)) {
            return 0;
        }
        if (first.P.y < second.P.y) {
            return -1;
        }
        return 1;
    }

    public static int DecendingYComparer(Point first, Point second)
    {
        if (Mathf.Approximately(first.P.y, second.P.y))
        {
            return 0;
        }
        if (first.P.y > second.P.y)
        {
            return -1;
        }
        return 1;
    }
}
