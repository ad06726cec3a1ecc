// Stand-in for Unity's physics queries: Physics.Raycast tests rays against active colliders (BoxCollider as an
// oriented box, MeshCollider against its mesh triangles with UVs, TerrainCollider against the height field) and
// fills RaycastHit. Rigidbodies hold state; nothing is simulated. LayerMask uses a small fixed layer table.

namespace UnityEngine
{
    using System;
    using System.Collections.Generic;

    public struct LayerMask
    {
        private static readonly string[] names = new string[32];

        /// <summary>
        /// Layer names come from this fixed table rather than from project layer settings, so any
        /// other name gives -1 from NameToLayer and adds no bit in GetMask.
        /// </summary>
        static LayerMask()
        {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "Terrain";
            names[9] = "Building";
            names[11] = "gui2d";
            // LicenseMap casts against layer 21 by number.
            names[21] = "LicenseMap";
        }

        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { m_Mask = intVal };
        }

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0)
                {
                    mask |= 1 << l;
                }
            }
            return mask;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static bool queriesHitTriggers = true;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (RaycastHit h in Cast(ray, maxDistance, layerMask))
            {
                if (!found || h.m_Distance < hitInfo.m_Distance)
                {
                    hitInfo = h;
                    found = true;
                }
            }
            return found;
        }

        private static IEnumerable<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask)
        {
            foreach (Collider c in EngineHost.Active(EngineHost.colliders))
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !queriesHitTriggers))
                {
                    continue;
                }
                RaycastHit hit;
                if (c.Raycast(ray, out hit, maxDistance))
                {
                    yield return hit;
                }
            }
        }

        // World-space AABB of a local box under a matrix.
        internal static Bounds TransformBounds(Bounds local, Matrix4x4 m)
        {
            Vector3 c = m.MultiplyPoint3x4(local.center);
            Vector3 e = local.extents;
            Vector3 ext = new Vector3(
                Math.Abs(m.m00) * e.x + Math.Abs(m.m01) * e.y + Math.Abs(m.m02) * e.z,
                Math.Abs(m.m10) * e.x + Math.Abs(m.m11) * e.y + Math.Abs(m.m12) * e.z,
                Math.Abs(m.m20) * e.x + Math.Abs(m.m21) * e.y + Math.Abs(m.m22) * e.z);
            return new Bounds(c, ext * 2f);
        }
    }

    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        public bool isTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!m_Enabled || ReferenceEquals(go, null) || !go.activeInHierarchy)
            {
                return false;
            }
            float distance;
            if (!CastLocal(ray, maxDistance, ref hitInfo, out distance) || distance > maxDistance)
            {
                return false;
            }
            hitInfo.m_Distance = distance;
            hitInfo.m_Point = ray.GetPoint(distance);
            hitInfo.m_Collider = this;
            return true;
        }

        internal virtual bool CastLocal(Ray ray, float maxDistance, ref RaycastHit hit, out float distance)
        {
            Bounds b = bounds;
            return b.IntersectRay(ray, out distance) && !b.Contains(ray.origin);
        }

        // Casts a box (center/size in local space) with the ray taken into local space; the ray parameter
        // (distance along the unit world direction) is the same in both spaces.
        internal bool CastBox(Ray ray, Vector3 center, Vector3 size, ref RaycastHit hit, out float distance)
        {
            distance = 0f;
            Matrix4x4 w2l = transform.worldToLocalMatrix;
            Vector3 o = w2l.MultiplyPoint3x4(ray.origin);
            Vector3 d = w2l.MultiplyVector(ray.direction);
            Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                if (t1 > tmin)
                {
                    tmin = t1;
                    axis = i;
                }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax)
                {
                    return false;
                }
            }
            if (tmin < 0f || axis < 0)
            {
                return false;
            }
            distance = tmin;
            Vector3 p = o + d * tmin;
            int u = axis == 0 ? 2 : 0, v = axis == 1 ? 2 : 1;
            hit.m_UV = new Vector2(
                size[u] == 0f ? 0f : (p[u] - lo[u]) / size[u],
                size[v] == 0f ? 0f : (p[v] - lo[v]) / size[v]);
            return true;
        }
    }

    public sealed class PhysicMaterial : Object
    {
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return Physics.TransformBounds(new Bounds(center, size), transform.localToWorldMatrix); }
        }

        internal override bool CastLocal(Ray ray, float maxDistance, ref RaycastHit hit, out float distance)
        {
            return CastBox(ray, center, size, ref hit, out distance);
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
            }
        }

        internal override bool CastLocal(Ray ray, float maxDistance, ref RaycastHit hit, out float distance)
        {
            Bounds b = bounds;
            float r = b.extents.x;
            Vector3 oc = ray.origin - b.center;
            float bq = Vector3.Dot(oc, ray.direction);
            float c = oc.sqrMagnitude - r * r;
            float disc = bq * bq - c;
            distance = 0f;
            if (c < 0f || disc < 0f)
            {
                return false;
            }
            distance = -bq - (float)Math.Sqrt(disc);
            return distance >= 0f;
        }
    }

    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        public override Bounds bounds
        {
            get
            {
                return ReferenceEquals(sharedMesh, null) ? new Bounds(transform.position, Vector3.zero) : Physics.TransformBounds(sharedMesh.bounds, transform.localToWorldMatrix);
            }
        }

        internal override void EngineAwake()
        {
            if (ReferenceEquals(sharedMesh, null))
            {
                MeshFilter f = GetComponent<MeshFilter>();
                if (!ReferenceEquals(f, null))
                {
                    sharedMesh = f.sharedMesh;
                }
            }
        }

        // Tests every triangle (both faces) in local space; the UV is interpolated at the hit.
        internal override bool CastLocal(Ray ray, float maxDistance, ref RaycastHit hit, out float distance)
        {
            distance = 0f;
            if (!Object.IsAlive(sharedMesh))
            {
                return false;
            }
            float enter;
            if (!bounds.IntersectRay(ray, out enter) || enter > maxDistance)
            {
                return false;
            }
            Vector3[] verts = sharedMesh.RawVertices;
            Vector2[] uvs = sharedMesh.RawUV;
            int[][] subs = sharedMesh.RawSubMeshes;
            // Unlike this fallback, a MeshCollider in Unity whose mesh has no triangles has no
            // surface for a ray to hit.
            if (subs.Length == 1 && subs[0].Length < 3)
            {
                // no triangles: the mesh's bounds stand for it
                Bounds mb = sharedMesh.bounds;
                return CastBox(ray, mb.center, mb.size, ref hit, out distance);
            }
            Matrix4x4 w2l = transform.worldToLocalMatrix;
            Vector3 o = w2l.MultiplyPoint3x4(ray.origin);
            Vector3 d = w2l.MultiplyVector(ray.direction);
            float best = float.PositiveInfinity;
            int bestTri = -1;
            float bu = 0f, bv = 0f;
            int[] bestIdx = null;
            int triBase = 0;
            foreach (int[] tris in subs)
            {
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    Vector3 a = verts[tris[i]], b = verts[tris[i + 1]], c = verts[tris[i + 2]];
                    Vector3 e1 = b - a, e2 = c - a;
                    Vector3 p = Vector3.Cross(d, e2);
                    float det = Vector3.Dot(e1, p);
                    // Only degenerate triangles are skipped; both windings pass, so back faces are
                    // hit, whereas Unity, with Physics.queriesHitBackfaces false by default,
                    // reports no back-face hits on a MeshCollider.
                    if (Math.Abs(det) < 1e-12f)
                    {
                        continue;
                    }
                    float inv = 1f / det;
                    Vector3 s = o - a;
                    float u = Vector3.Dot(s, p) * inv;
                    if (u < 0f || u > 1f)
                    {
                        continue;
                    }
                    Vector3 q = Vector3.Cross(s, e1);
                    float v = Vector3.Dot(d, q) * inv;
                    if (v < 0f || u + v > 1f)
                    {
                        continue;
                    }
                    float t = Vector3.Dot(e2, q) * inv;
                    if (t >= 0f && t < best)
                    {
                        best = t;
                        bestTri = triBase + i / 3;
                        bu = u;
                        bv = v;
                        bestIdx = new[] { tris[i], tris[i + 1], tris[i + 2] };
                    }
                }
                triBase += tris.Length / 3;
            }
            if (bestTri < 0)
            {
                return false;
            }
            distance = best;
            if (uvs.Length == verts.Length)
            {
                hit.m_UV = uvs[bestIdx[0]] * (1f - bu - bv) + uvs[bestIdx[1]] * bu + uvs[bestIdx[2]] * bv;
            }
            return true;
        }
    }

    public sealed class Rigidbody : Component
    {
        public bool isKinematic;
    }
}
