/*
 * Tests whether points lie inside triangles. Triangle uses signed barycentric weights, and
 * TriangleSet reports a hit if any of its triangles contains the point. The set also computes
 * axis-aligned bounds over every vertex, mapping Point y to bounds z and giving the bounds a fixed
 * y span from 0 to 1.
 */
using System.Collections.Generic;
using UnityEngine;

public struct Triangle
{
    public Point p0;
    public Point p1;
    public Point p2;

    public bool IsInside(Point p)
    {
        // s and t are barycentric weights of p, each scaled by twice the triangle's signed area.
        // For p0=(0,0), p1=(1,0), p2=(0,1) and p=(0.25,0.25), both equal 0.25.
        float s = p0.P.y * p2.P.x - p0.P.x * p2.P.y + (p2.P.y - p0.P.y) * p.P.x + (p0.P.x - p2.P.x) * p.P.y;
        float t = p0.P.x * p1.P.y - p0.P.y * p1.P.x + (p0.P.y - p1.P.y) * p.P.x + (p1.P.x - p0.P.x) * p.P.y;

        // Weights of opposite sign already place p outside, so the area is not computed.
        if ((s < 0) != (t < 0))
        {
            return false;
        }

        float area = -p1.P.y * p2.P.x + p0.P.y * (p2.P.x - p1.P.x) + p0.P.x * (p1.P.y - p2.P.y) + p1.P.x * p2.P.y;
        // A clockwise triangle gives a negative area, so all three values are negated so the same
        // positive test works for either winding.
        if (area < 0.0f)
        {
            s = -s;
            t = -t;
            area = -area;
        }
        // The inequalities are strict, so points on an edge or vertex count as outside. In the
        // example, 0.25+0.25 is less than the area 1, so p is inside.
        return s > 0 && t > 0 && (s + t) < area;
    }
}

/**
 * Triangles are described by 3 points: p0, p1 and p2
 */
public class TriangleSet {
    Bounds bounds;
    private readonly List<Triangle> triangles = new List<Triangle>();

    public TriangleSet(List<Triangle> triangles)
    {
        // The passed list replaces the initialized one and is kept by reference.
        this.triangles = triangles;
        bounds = new Bounds();

        // With an empty list these sentinels are never replaced, and the bounds are set from
        // float.MaxValue and float.MinValue as they stand.
        float minX = float.MaxValue;
        float maxX = float.MinValue;
        float minZ = float.MaxValue;
        float maxZ = float.MinValue;
        for (int i = 0; i < triangles.Count; i++)
        {
            if (triangles[i].p0.P.x < minX)
            {
                minX = triangles[i].p0.P.x;
            }

            if (triangles[i].p0.P.x > maxX)
            {
                maxX = triangles[i].p0.P.x;
            }

            if (triangles[i].p0.P.y < minZ)
            {
                minZ = triangles[i].p0.P.y;
            }

            if (triangles[i].p0.P.y > maxZ)
            {
                maxZ = triangles[i].p0.P.y;
            }

            if (triangles[i].p1.P.x < minX)
            {
                minX = triangles[i].p1.P.x;
            }

            if (triangles[i].p1.P.x > maxX)
            {
                maxX = triangles[i].p1.P.x;
            }

            if (triangles[i].p1.P.y < minZ)
            {
                minZ = triangles[i].p1.P.y;
            }

            if (triangles[i].p1.P.y > maxZ)
            {
                maxZ = triangles[i].p1.P.y;
            }

            if (triangles[i].p2.P.x < minX)
            {
                minX = triangles[i].p2.P.x;
            }

            if (triangles[i].p2.P.x > maxX)
            {
                maxX = triangles[i].p2.P.x;
            }

            if (triangles[i].p2.P.y < minZ)
            {
                minZ = triangles[i].p2.P.y;
            }

            if (triangles[i].p2.P.y > maxZ)
            {
                maxZ = triangles[i].p2.P.y;
            }
        }
        bounds.SetMinMax(new Vector3(minX, 0, minZ), new Vector3(maxX, 1, maxZ));
    }

    public Bounds Bounds {
        get {
            return bounds;
        }
    }

    public bool IsInside(Point p)
    {
        // Returns on the first containing triangle, and returns false for an empty set.
        for (int i = 0; i < triangles.Count; i++)
        {
            if (triangles[i].IsInside(p))
            {
                return true;
            }
        }
        return false;
    }
}
