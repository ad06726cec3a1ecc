using UnityEngine;

/**
 * Edges are described by their point.
 */
public struct LineSegment
{
    public Point p0;
    public Point p1;

    public LineSegment(Point p0, Point p1) { 
        this.p0 = p0;
        this.p1 = p1;
    }

    /**
     * Compares the lengths of the LineSegments formed by the two sets
     * of points.  
     * @return int: (1) if points0 length is less than points1 length, 
     * (0) if the lengths are the same, 
     * (-1) if points0 length is greater than points1 length
     */
    public static int CompareLengthsMax(LineSegment segment0, LineSegment segment1)
    {
        // Uses the Euclidean length between the two end points; the ordering is inverted so that
        // sorting with it puts the longest segment first.
        float length0 = Vector2.Distance(segment0.p0.P, segment0.p1.P);
        float length1 = Vector2.Distance(segment1.p0.P, segment1.p1.P);
        if (length0 < length1)
        {
            return 1;
        }
        if (length0 > length1)
        {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// Negating the Max comparison gives ascending order, shortest segment first.
    /// </summary>
    public static int CompareLengths(LineSegment edge0, LineSegment edge1) {
        return -CompareLengthsMax(edge0, edge1);
    }

    public bool IsPointOnLineSegment(Point point)
    {
        // Compares the fraction of the way along x with the fraction along y, cross-multiplied;
        // equal products mean the point is on the infinite line.
        if (Mathf.Approximately((point.P.x - p0.P.x) * (p1.P.y - p0.P.y), (point.P.y - p0.P.y) * (p1.P.x - p0.P.x)))
        {
            // A vertical segment has no x range, so its extent is checked along y.
            if (Mathf.Approximately(p0.P.x, p1.P.x))
            {
                return Mathf.Approximately(point.P.x, p0.P.x) && (Mathf.Approximately(point.P.y, p0.P.y) || Mathf.Approximately(point.P.y, p1.P.y)
                    || (Mathf.Min(p0.P.y, p1.P.y) < point.P.y && point.P.y < Mathf.Max(p0.P.y, p1.P.y)));
            }
            // A point matching either end x counts as on the segment, so the end points are
            // included.
            if (Mathf.Approximately(point.P.x, p0.P.x) || Mathf.Approximately(point.P.x, p1.P.x))
            {
                return true;
            }
            // Beyond the end points, only x is checked against the open interval, because the
            // ratio test has already put the point on the line.
            if (p0.P.x < p1.P.x)
            {
                return (p0.P.x < point.P.x && point.P.x < p1.P.x);
            }
            return (p1.P.x < point.P.x && point.P.x < p0.P.x);
        }
        return false;
    }


    public override string ToString() {
        return p0 + ", " + p1;
    }
}
