/*
 * Computes a polygon's area and winding from its ordered vertex list using the shoelace sum, which
 * SignedDoubleArea returns doubled. Area halves its magnitude and GetWinding reads only its sign.
 * The list is kept by reference, so later edits to it change both results.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class DelaunayPolygon
{
    private readonly List<Point>             _vertices;

    public DelaunayPolygon(List<Point> vertices) {
        _vertices = vertices;    
    }

    // no one can use this constructor
    private DelaunayPolygon() { 
    }

    public List<Point> Vertices {
        get { 
            return _vertices; 
        }
    }

    public float Area() {
        return Mathf.Abs(SignedDoubleArea() * 0.5f);
    }

    public Winding GetWinding() {
        float signedDoubleArea = SignedDoubleArea();
        if (signedDoubleArea < 0)
        {
            return Winding.Clockwise;
        }
        if (signedDoubleArea > 0)
        {
            return Winding.CounterClockwise;
        }
        return Winding.None;
    }

    private float SignedDoubleArea() {
        int numVertices = _vertices.Count;
        float signedDoubleArea = 0;
        for (int index = 0; index < numVertices; ++index)
        {
            // The modulo wraps the last vertex back to the first. A unit square
            // (0,0),(1,0),(1,1),(0,1) sums to 2, giving area 1 and CounterClockwise, while an
            // empty list sums to 0 and gives None.
            int nextIndex = (index + 1) % numVertices;
            Point point = _vertices[index];
            Point pointNext = _vertices[nextIndex];

            signedDoubleArea += point.P.x * pointNext.P.y - pointNext.P.x * point.P.y;
        }

        return signedDoubleArea;
    }
}
