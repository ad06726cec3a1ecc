// Stand-in for MeshExtrusion from Unity's Procedural Examples: finds a mesh's open (manifold) edges and
// sweeps the mesh along a list of section matrices, building the side walls from those edges and caps
// at the first and last section.
using System.Collections.Generic;
using UnityEngine;

public static class MeshExtrusion
{
    public class Edge
    {
        public int[] vertexIndex = new int[2];
        public int[] faceIndex = new int[2];
    }

    /// <summary>The edges used by one triangle only, in the winding order of that triangle.</summary>
    public static Edge[] BuildManifoldEdges(Mesh mesh)
    {
        int[] tris = mesh.triangles;
        var found = new Dictionary<long, Edge>();
        var uses = new Dictionary<long, int>();
        var order = new List<long>();
        for (int f = 0; f < tris.Length / 3; f++)
        {
            for (int k = 0; k < 3; k++)
            {
                int a = tris[f * 3 + k];
                int b = tris[f * 3 + (k + 1) % 3];
                long key = ((long)Mathf.Min(a, b) << 32) | (uint)Mathf.Max(a, b);
                int n;
                if (uses.TryGetValue(key, out n))
                {
                    uses[key] = n + 1;
                    found[key].faceIndex[1] = f;
                }
                else
                {
                    var e = new Edge();
                    e.vertexIndex[0] = a;
                    e.vertexIndex[1] = b;
                    e.faceIndex[0] = f;
                    e.faceIndex[1] = f;
                    found[key] = e;
                    uses[key] = 1;
                    order.Add(key);
                }
            }
        }
        var result = new List<Edge>();
        foreach (long key in order)
        {
            if (uses[key] == 1)
            {
                result.Add(found[key]);
            }
        }
        return result.ToArray();
    }

    /// <summary>Fills extrudedMesh with srcMesh swept through the extrusion matrices.</summary>
    public static void ExtrudeMesh(Mesh srcMesh, Mesh extrudedMesh, Matrix4x4[] extrusion, Edge[] edges, bool invertFaces)
    {
        if (extrusion == null || extrusion.Length == 0)
        {
            extrudedMesh.Clear();
            return;
        }
        Vector3[] src = srcMesh.vertices;
        Vector2[] srcUV = srcMesh.uv;
        int[] srcTris = srcMesh.triangles;
        bool hasUV = srcUV != null && srcUV.Length == src.Length;
        int sections = extrusion.Length;
        int sideCount = sections * edges.Length * 2;
        int capStart = sideCount;

        var vertices = new Vector3[sideCount + src.Length * 2];
        var uvs = new Vector2[vertices.Length];
        var triangles = new List<int>((sections - 1) * edges.Length * 6 + srcTris.Length * 2);

        // Side walls: each open edge gives one quad between consecutive sections.
        for (int s = 0; s < sections; s++)
        {
            float v = sections > 1 ? s / (float)(sections - 1) : 0f;
            for (int e = 0; e < edges.Length; e++)
            {
                for (int k = 0; k < 2; k++)
                {
                    int vi = edges[e].vertexIndex[k];
                    int idx = (s * edges.Length + e) * 2 + k;
                    vertices[idx] = extrusion[s].MultiplyPoint(src[vi]);
                    uvs[idx] = new Vector2(hasUV ? srcUV[vi].x : k, v);
                }
                if (s > 0)
                {
                    int a0 = ((s - 1) * edges.Length + e) * 2;
                    int b0 = (s * edges.Length + e) * 2;
                    AddTriangle(triangles, a0, b0, a0 + 1, invertFaces);
                    AddTriangle(triangles, a0 + 1, b0, b0 + 1, invertFaces);
                }
            }
        }

        // Caps: the source mesh at the first section, and mirrored at the last.
        for (int i = 0; i < src.Length; i++)
        {
            vertices[capStart + i] = extrusion[0].MultiplyPoint(src[i]);
            vertices[capStart + src.Length + i] = extrusion[sections - 1].MultiplyPoint(src[i]);
            uvs[capStart + i] = uvs[capStart + src.Length + i] = hasUV ? srcUV[i] : Vector2.zero;
        }
        for (int t = 0; t + 2 < srcTris.Length; t += 3)
        {
            AddTriangle(triangles, capStart + srcTris[t], capStart + srcTris[t + 1], capStart + srcTris[t + 2], invertFaces);
            int last = capStart + src.Length;
            AddTriangle(triangles, last + srcTris[t], last + srcTris[t + 2], last + srcTris[t + 1], invertFaces);
        }

        extrudedMesh.Clear();
        extrudedMesh.vertices = vertices;
        extrudedMesh.uv = uvs;
        extrudedMesh.triangles = triangles.ToArray();
        extrudedMesh.RecalculateNormals();
    }

    private static void AddTriangle(List<int> tris, int a, int b, int c, bool invert)
    {
        tris.Add(a);
        if (invert)
        {
            tris.Add(c);
            tris.Add(b);
        }
        else
        {
            tris.Add(b);
            tris.Add(c);
        }
    }
}
