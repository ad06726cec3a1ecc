// Stand-in for Unity's terrain: TerrainData keeps its height field (normalised heights, [y, x]), size, splat/tree
// prototypes, tree instances and alphamaps; Terrain holds its data; TerrainCollider raycasts the height field.

namespace UnityEngine
{
    using System;
    using System.Collections.Generic;

    public sealed class SplatPrototype
    {
        public Texture2D texture;
        public Texture2D normalMap;
        public Vector2 tileSize = new Vector2(15f, 15f);
        public Vector2 tileOffset = Vector2.zero;
    }

    public sealed class TreePrototype
    {
        public GameObject prefab;
        public float bendFactor;
    }

    public struct TreeInstance
    {
        public Vector3 position;
        public float widthScale;
        public float heightScale;
        public Color32 color;
        public Color32 lightmapColor;
        public int prototypeIndex;
    }

    public sealed class TerrainData : Object
    {
        private int resolution = 33;
        private float[,] heights = new float[33, 33];
        private Vector3 m_Size = new Vector3(1000f, 600f, 1000f);
        private int m_DetailResolution = 1024;
        private int m_AlphamapResolution = 512;
        private float[,,] alphamaps = new float[512, 512, 1];
        private SplatPrototype[] m_Splats = new SplatPrototype[0];
        private TreePrototype[] m_TreePrototypes = new TreePrototype[0];
        private TreeInstance[] m_Trees = new TreeInstance[0];

        public int heightmapResolution
        {
            get { return resolution; }
            set
            {
                int r = Mathf.Clamp(value, 33, 4097);
                r = Mathf.ClosestPowerOfTwo(r - 1) + 1;
                if (r == resolution)
                {
                    return;
                }
                Vector3 s = m_Size;
                resolution = r;
                heights = new float[r, r];
                m_Size = s;
            }
        }

        public int heightmapWidth
        {
            get { return resolution; }
        }

        public int heightmapHeight
        {
            get { return resolution; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        public Vector3 heightmapScale
        {
            get { return new Vector3(m_Size.x / (resolution - 1), m_Size.y, m_Size.z / (resolution - 1)); }
        }

        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            if (xBase < 0 || yBase < 0 || width < 0 || height < 0 || xBase + width > resolution || yBase + height > resolution)
            {
                throw new ArgumentException("Trying to access out-of-bounds terrain height information.");
            }
            float[,] result = new float[height, width];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    result[y, x] = heights[yBase + y, xBase + x];
                }
            }
            return result;
        }

        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            int h = values.GetLength(0), w = values.GetLength(1);
            if (xBase < 0 || yBase < 0 || xBase + w > resolution || yBase + h > resolution)
            {
                throw new ArgumentException("X or Y base out of bounds. Setting up to " + (xBase + w) + "x" + (yBase + h) + " while map size is " + resolution + "x" + resolution);
            }
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    heights[yBase + y, xBase + x] = Mathf.Clamp01(values[y, x]);
                }
            }
        }

        // Bilinear height (world units, relative to the terrain) at normalised coordinates.
        public float GetInterpolatedHeight(float x, float y)
        {
            float fx = Mathf.Clamp01(x) * (resolution - 1), fy = Mathf.Clamp01(y) * (resolution - 1);
            int x0 = Math.Min((int)fx, resolution - 2), y0 = Math.Min((int)fy, resolution - 2);
            float tx = fx - x0, ty = fy - y0;
            float a = Mathf.LerpUnclamped(heights[y0, x0], heights[y0, x0 + 1], tx);
            float b = Mathf.LerpUnclamped(heights[y0 + 1, x0], heights[y0 + 1, x0 + 1], tx);
            return Mathf.LerpUnclamped(a, b, ty) * m_Size.y;
        }

        public int detailResolution
        {
            get { return m_DetailResolution; }
        }

        /// <summary>
        /// resolutionPerPatch is ignored, and only the detail resolution, clamped to 0..4048, is
        /// kept; in Unity the second argument also sets the size of each detail patch.
        /// </summary>
        public void SetDetailResolution(int detailResolution, int resolutionPerPatch)
        {
            m_DetailResolution = Mathf.Clamp(detailResolution, 0, 4048);
        }

        public SplatPrototype[] splatPrototypes
        {
            get { return (SplatPrototype[])m_Splats.Clone(); }
            set
            {
                m_Splats = value == null ? new SplatPrototype[0] : (SplatPrototype[])value.Clone();
                ResizeAlphamaps(m_AlphamapResolution);
            }
        }

        public TreePrototype[] treePrototypes
        {
            get { return (TreePrototype[])m_TreePrototypes.Clone(); }
            set { m_TreePrototypes = value == null ? new TreePrototype[0] : (TreePrototype[])value.Clone(); }
        }

        public TreeInstance[] treeInstances
        {
            get { return (TreeInstance[])m_Trees.Clone(); }
            set { m_Trees = value == null ? new TreeInstance[0] : (TreeInstance[])value.Clone(); }
        }

        internal void AddTree(TreeInstance tree)
        {
            Array.Resize(ref m_Trees, m_Trees.Length + 1);
            m_Trees[m_Trees.Length - 1] = tree;
        }

        public int alphamapLayers
        {
            get { return Math.Max(1, m_Splats.Length); }
        }

        public int alphamapWidth
        {
            get { return m_AlphamapResolution; }
        }

        public int alphamapHeight
        {
            get { return m_AlphamapResolution; }
        }

        private void ResizeAlphamaps(int res)
        {
            m_AlphamapResolution = res;
            alphamaps = new float[res, res, alphamapLayers];
            for (int y = 0; y < res; y++)
            {
                for (int x = 0; x < res; x++)
                {
                    alphamaps[y, x, 0] = 1f;
                }
            }
        }

        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            int layers = Math.Min(map.GetLength(2), alphamaps.GetLength(2));
            for (int j = 0; j < map.GetLength(0); j++)
            {
                for (int i = 0; i < map.GetLength(1); i++)
                {
                    for (int l = 0; l < layers; l++)
                    {
                        alphamaps[y + j, x + i, l] = map[j, i, l];
                    }
                }
            }
        }

        internal override Object CloneAsset()
        {
            TerrainData copy = (TerrainData)base.CloneAsset();
            copy.heights = (float[,])heights.Clone();
            copy.alphamaps = (float[,,])alphamaps.Clone();
            return copy;
        }
    }

    public sealed class Terrain : Behaviour
    {
        public TerrainData terrainData;

        public static Terrain activeTerrain
        {
            get
            {
                foreach (Object o in EngineHost.FindAll(typeof(Terrain), true))
                {
                    return (Terrain)o;
                }
                return null;
            }
        }

        public static GameObject CreateTerrainGameObject(TerrainData assignTerrain)
        {
            GameObject go = new GameObject("Terrain");
            Terrain t = go.AddComponent<Terrain>();
            t.terrainData = assignTerrain;
            TerrainCollider c = go.AddComponent<TerrainCollider>();
            c.terrainData = assignTerrain;
            return go;
        }

        public void AddTreeInstance(TreeInstance instance)
        {
            if (Object.IsAlive(terrainData))
            {
                terrainData.AddTree(instance);
            }
        }

        /// <summary>
        /// This does nothing in this stub. Unity's Terrain.Flush makes pending changes to the
        /// terrain take effect.
        /// </summary>
        public void Flush()
        {
        }
    }

    public sealed class TerrainCollider : Collider
    {
        public TerrainData terrainData;

        private TerrainData Data
        {
            get
            {
                if (Object.IsAlive(terrainData))
                {
                    return terrainData;
                }
                Terrain t = GetComponent<Terrain>();
                return ReferenceEquals(t, null) ? null : t.terrainData;
            }
        }

        public override Bounds bounds
        {
            get
            {
                TerrainData d = Data;
                if (d == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Vector3 s = d.size;
                return new Bounds(transform.position + s * 0.5f, s);
            }
        }

        // Marches the ray over the height field (terrains are not rotated or scaled) and refines the crossing.
        internal override bool CastLocal(Ray ray, float maxDistance, ref RaycastHit hit, out float distance)
        {
            distance = 0f;
            TerrainData d = Data;
            if (d == null)
            {
                return false;
            }
            Vector3 size = d.size;
            Bounds box = new Bounds(transform.position + size * 0.5f, size);
            box.Expand(new Vector3(0f, 0.002f, 0f));
            float enter;
            if (!box.IntersectRay(ray, out enter))
            {
                return false;
            }
            Vector3 origin = transform.position;
            Vector3 hs = d.heightmapScale;
            float step = Math.Max(1e-3f, Math.Min(hs.x, hs.z) * 0.5f);
            float end = Math.Min(maxDistance, enter + size.magnitude + step);
            float prevT = enter;
            float prevDiff = Diff(d, ray.GetPoint(enter), origin, size);
            if (prevDiff <= 0f && enter > 0f)
            {
                return Finish(d, ray, enter, origin, size, ref hit, out distance);
            }
            int guard = 0;
            for (float t = enter + step; t <= end && guard < 100000; t += step, guard++)
            {
                float diff = Diff(d, ray.GetPoint(t), origin, size);
                if (diff <= 0f && prevDiff > 0f)
                {
                    float lo = prevT, hi = t;
                    for (int i = 0; i < 24; i++)
                    {
                        float mid = (lo + hi) * 0.5f;
                        if (Diff(d, ray.GetPoint(mid), origin, size) > 0f)
                        {
                            lo = mid;
                        }
                        else
                        {
                            hi = mid;
                        }
                    }
                    return Finish(d, ray, hi, origin, size, ref hit, out distance);
                }
                prevT = t;
                prevDiff = diff;
            }
            return false;
        }

        private static float Diff(TerrainData d, Vector3 p, Vector3 origin, Vector3 size)
        {
            float u = (p.x - origin.x) / size.x, v = (p.z - origin.z) / size.z;
            if (u < 0f || u > 1f || v < 0f || v > 1f)
            {
                return 1f;
            }
            return p.y - origin.y - d.GetInterpolatedHeight(u, v);
        }

        /// <summary>
        /// Of the hit, only the texture coordinate is set here. Unity's terrain collider also
        /// reports the surface normal at the crossing.
        /// </summary>
        private bool Finish(TerrainData d, Ray ray, float t, Vector3 origin, Vector3 size, ref RaycastHit hit, out float distance)
        {
            distance = t;
            Vector3 p = ray.GetPoint(t);
            float u = (p.x - origin.x) / size.x, v = (p.z - origin.z) / size.z;
            hit.m_UV = new Vector2(u, v);
            return true;
        }
    }
}
