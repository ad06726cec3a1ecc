// Stand-in for UnityEngine.Mesh: keeps its vertex arrays and triangles, computes bounds and normals.

namespace UnityEngine
{
    using System;
    using System.Collections.Generic;

    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector2[] m_UV = new Vector2[0];
        private Color[] m_Colors = new Color[0];
        private int[][] m_SubMeshes = { new int[0] };
        private Bounds m_Bounds;

        public Mesh()
        {
            name = "";
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set
            {
                m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])m_Normals.Clone(); }
            set { m_Normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_UV.Clone(); }
            set { m_UV = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public Color[] colors
        {
            get { return (Color[])m_Colors.Clone(); }
            set { m_Colors = value == null ? new Color[0] : (Color[])value.Clone(); }
        }

        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] s in m_SubMeshes)
                {
                    all.AddRange(s);
                }
                return all.ToArray();
            }
            set
            {
                if (!CheckIndices(value))
                {
                    return;
                }
                m_SubMeshes = new[] { value == null ? new int[0] : (int[])value.Clone() };
                RecalculateBounds();
            }
        }

        private bool CheckIndices(int[] indices)
        {
            if (indices == null)
            {
                return true;
            }
            foreach (int i in indices)
            {
                if (i < 0 || i >= m_Vertices.Length)
                {
                    Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + indices.Length + ", VertexCount: " + m_Vertices.Length);
                    return false;
                }
            }
            return true;
        }

        public Bounds bounds
        {
            get { return m_Bounds; }
            set { m_Bounds = value; }
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 lo = m_Vertices[0], hi = m_Vertices[0];
            foreach (Vector3 v in m_Vertices)
            {
                lo = Vector3.Min(lo, v);
                hi = Vector3.Max(hi, v);
            }
            m_Bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
        }

        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[m_Vertices.Length];
            foreach (int[] tris in m_SubMeshes)
            {
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    Vector3 a = m_Vertices[tris[i]], b = m_Vertices[tris[i + 1]], c = m_Vertices[tris[i + 2]];
                    Vector3 face = Vector3.Cross(b - a, c - a);
                    n[tris[i]] += face;
                    n[tris[i + 1]] += face;
                    n[tris[i + 2]] += face;
                }
            }
            for (int i = 0; i < n.Length; i++)
            {
                n[i] = n[i].normalized;
            }
            m_Normals = n;
        }

        /// <summary>
        /// Empty in this stub, so the arrays stay exactly as set; Unity's Optimize reorders the
        /// mesh's vertices and indices for GPU cache use.
        /// </summary>
        public void Optimize()
        {
        }

        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// keepVertexLayout is ignored and every array is emptied either way; in Unity the flag
        /// decides whether the vertex attribute layout is kept.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_UV = new Vector2[0];
            m_Colors = new Color[0];
            m_SubMeshes = new[] { new int[0] };
            m_Bounds = new Bounds();
        }

        internal override Object CloneAsset()
        {
            Mesh copy = (Mesh)base.CloneAsset();
            copy.m_SubMeshes = Array.ConvertAll(m_SubMeshes, s => (int[])s.Clone());
            return copy;
        }

        // Raw access for the physics stand-in.
        internal Vector3[] RawVertices
        {
            get { return m_Vertices; }
        }

        internal Vector2[] RawUV
        {
            get { return m_UV; }
        }

        internal int[][] RawSubMeshes
        {
            get { return m_SubMeshes; }
        }
    }
}
