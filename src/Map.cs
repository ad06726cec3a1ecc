using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Polygon map generator on a sizeX by sizeZ rectangle (Point.P.x is the map's x, P.y its z):
/// places points, builds their Voronoi/Delaunay graph (a Center per point, a Corner per Voronoi
/// vertex, an Edge per pair of neighbouring points), then gives corners and centers elevation
/// and water.
/// Use: new Map(x, z), NewIsland(...) to choose the island shape and the points, then Go(first,
/// last) to run the stages first to last - 1: 0 points, 1 graph, 2 elevation and water. Running
/// stage 0 again hands the old centers and corners back to their pools.
/// </summary>
public class Map
{
    public const int StagePoints = 0;
    public const int StageGraph = 1;
    public const int StageElevation = 2;
    private const int NumberOfStages = 3;

    // Lloyd relaxation passes for EPointType.Relaxed
    private const int NumberOfLloydIterations = 2;
    // A polygon is water (a lake if not ocean) when at least this share of its corners is water
    private const float LakeThreshold = 0.3f;
    // Side of the square noise grid the Perlin island shape samples
    private const int PerlinGridSize = 256;
    // Elevation redistribution: higher values give more low land and a sharper peak
    private const float ElevationScaleFactor = 1.1f;

    public readonly int sizeX;
    public readonly int sizeZ;

    public List<Point> points = new List<Point>();
    public List<Center> centers = new List<Center>();
    public List<Corner> corners = new List<Corner>();
    public List<Edge> edges = new List<Edge>();

    private EIslandType islandType = EIslandType.Perlin;
    private EPointType pointType = EPointType.Relaxed;
    private int numberOfPoints;
    private int seed;
    private int variant;
    private Func<Point, bool> islandShape = IslandShape.MakeSquare();
    private System.Random mapRandom = new System.Random(0);

    // Corners are merged by position; this buckets them by whole x so the lookup stays short
    private readonly Dictionary<int, List<Corner>> cornerBuckets = new Dictionary<int, List<Corner>>();

    public Map(int sizeX, int sizeZ)
    {
        this.sizeX = Mathf.Max(1, sizeX);
        this.sizeZ = Mathf.Max(1, sizeZ);
    }

    /// <summary>
    /// Chooses the island: its shape from seed (for Perlin, a noise grid made with frequency,
    /// octaves and amplitude), the point layout and count, and variant, the seed of the random
    /// choices of the later stages (extra roughness). Clears what was built before.
    /// </summary>
    public void NewIsland(EIslandType type, EPointType pointType, int numberOfPoints, int seed, int variant,
        int frequency, int octaves, float amplitude)
    {
        this.islandType = type;
        this.pointType = pointType;
        this.numberOfPoints = Mathf.Max(0, numberOfPoints);
        this.seed = seed;
        this.variant = variant;

        switch (type)
        {
            case EIslandType.Radial:
                islandShape = IslandShape.MakeRadial(seed, 1, 6);
                break;
            case EIslandType.Perlin:
                float[,] perlin = new float[PerlinGridSize, PerlinGridSize];
                IslandShape.GeneratePerlin2D(ref perlin, PerlinGridSize, PerlinGridSize, seed, Mathf.Max(1, frequency), Mathf.Max(1, octaves), amplitude);
                islandShape = IslandShape.MakePerlin(perlin);
                break;
            default:
                islandShape = IslandShape.MakeSquare();
                break;
        }

        Reset();
    }

    /// <summary>
    /// Runs the stages from first up to, not including, last.
    /// </summary>
    public void Go(int first, int last)
    {
        for (int stage = Mathf.Max(0, first); stage < Mathf.Min(last, NumberOfStages); stage++)
        {
            switch (stage)
            {
                case StagePoints:
                    Reset();
                    mapRandom = new System.Random(variant);
                    PlacePoints();
                    break;
                case StageGraph:
                    BuildGraph();
                    break;
                case StageElevation:
                    AssignCornerElevations();
                    AssignOceanCoastAndLand();
                    RedistributeElevations(LandCorners());
                    foreach (Corner q in corners)
                    {
                        if (q.ocean || q.coast)
                        {
                            q.elevation = 0f;
                        }
                    }
                    AssignPolygonElevations();
                    break;
            }
        }
    }

    public override string ToString()
    {
        int land = 0;
        foreach (Center p in centers)
        {
            if (!p.water)
            {
                land++;
            }
        }
        return "Map " + sizeX + "x" + sizeZ + " " + islandType + "/" + pointType + " seed:" + seed + " variant:" + variant
            + " points:" + points.Count + " centers:" + centers.Count + " corners:" + corners.Count + " edges:" + edges.Count
            + " land:" + land;
    }

    private void Reset()
    {
        foreach (Center p in centers)
        {
            p.Dispose();
        }
        foreach (Corner q in corners)
        {
            q.Dispose();
        }
        centers.Clear();
        corners.Clear();
        edges.Clear();
        points.Clear();
        cornerBuckets.Clear();
    }

    #region Points
    private void PlacePoints()
    {
        var random = new System.Random(seed);
        var placed = new List<Vector2>(numberOfPoints);
        switch (pointType)
        {
            case EPointType.Square:
            case EPointType.Hexagon:
                {
                    int n = Mathf.Max(1, (int)Math.Sqrt(numberOfPoints));
                    for (int x = 0; x < n; x++)
                    {
                        for (int z = 0; z < n; z++)
                        {
                            float offsetZ = pointType == EPointType.Hexagon ? 0.25f + 0.5f * (x % 2) : 0.5f;
                            // A tiny jitter keeps four grid points from lying on one circle, which
                            // the triangulation cannot order.
                            float jitterX = (float)(random.NextDouble() - 0.5) * 0.002f;
                            float jitterZ = (float)(random.NextDouble() - 0.5) * 0.002f;
                            placed.Add(new Vector2((0.5f + x + jitterX) / n * sizeX, (offsetZ + z + jitterZ) / n * sizeZ));
                        }
                    }
                }
                break;
            default:
                {
                    // Points keep a margin from the edge, as a share of the side on small maps.
                    float marginX = Mathf.Min(10f, sizeX * 0.05f);
                    float marginZ = Mathf.Min(10f, sizeZ * 0.05f);
                    for (int i = 0; i < numberOfPoints; i++)
                    {
                        placed.Add(new Vector2(Mathf.Lerp(marginX, sizeX - marginX, (float)random.NextDouble()),
                                               Mathf.Lerp(marginZ, sizeZ - marginZ, (float)random.NextDouble())));
                    }
                    if (pointType == EPointType.Relaxed)
                    {
                        for (int i = 0; i < NumberOfLloydIterations; i++)
                        {
                            placed = Relax(placed);
                        }
                    }
                }
                break;
        }

        var seen = new HashSet<Point>();
        foreach (Vector2 v in placed)
        {
            var p = new Point(v);
            if (seen.Add(p))
            {
                points.Add(p);
            }
        }
    }

    /// <summary>
    /// One Lloyd step: every point moves to the centroid of its Voronoi cell.
    /// </summary>
    private List<Vector2> Relax(List<Vector2> sites)
    {
        var triangulation = new Triangulation(sites);
        var neighbours = new List<HashSet<int>>(sites.Count);
        for (int i = 0; i < sites.Count; i++)
        {
            neighbours.Add(new HashSet<int>());
        }
        foreach (int[] t in triangulation.triangles)
        {
            for (int k = 0; k < 3; k++)
            {
                neighbours[t[k]].Add(t[(k + 1) % 3]);
                neighbours[t[(k + 1) % 3]].Add(t[k]);
            }
        }
        if (triangulation.triangles.Count == 0)
        {
            // Too few points (or all in a line) to triangulate: every other point is a neighbour.
            for (int i = 0; i < sites.Count; i++)
            {
                for (int j = 0; j < sites.Count; j++)
                {
                    if (i != j)
                    {
                        neighbours[i].Add(j);
                    }
                }
            }
        }

        var result = new List<Vector2>(sites.Count);
        for (int i = 0; i < sites.Count; i++)
        {
            List<Vector2> cell = VoronoiCell(sites, i, neighbours[i]);
            result.Add(cell.Count >= 3 ? Centroid(cell) : sites[i]);
        }
        return result;
    }

    /// <summary>
    /// The map rectangle cut by the perpendicular bisector of the point and each neighbour,
    /// keeping the point's side.
    /// </summary>
    private List<Vector2> VoronoiCell(List<Vector2> sites, int index, IEnumerable<int> neighbours)
    {
        var polygon = new List<Vector2>
        {
            new Vector2(0f, 0f), new Vector2(sizeX, 0f), new Vector2(sizeX, sizeZ), new Vector2(0f, sizeZ)
        };
        Vector2 site = sites[index];
        foreach (int j in neighbours)
        {
            Vector2 other = sites[j];
            Vector2 normal = other - site;
            float limit = (other.sqrMagnitude - site.sqrMagnitude) * 0.5f;
            var clipped = new List<Vector2>(polygon.Count + 1);
            for (int k = 0; k < polygon.Count; k++)
            {
                Vector2 a = polygon[k];
                Vector2 b = polygon[(k + 1) % polygon.Count];
                float da = Vector2.Dot(a, normal) - limit;
                float db = Vector2.Dot(b, normal) - limit;
                if (da <= 0f)
                {
                    clipped.Add(a);
                }
                if ((da < 0f && db > 0f) || (da > 0f && db < 0f))
                {
                    clipped.Add(a + (b - a) * (da / (da - db)));
                }
            }
            polygon = clipped;
            if (polygon.Count == 0)
            {
                break;
            }
        }
        return polygon;
    }

    private static Vector2 Centroid(List<Vector2> polygon)
    {
        float area = 0f;
        float cx = 0f;
        float cy = 0f;
        for (int i = 0; i < polygon.Count; i++)
        {
            Vector2 a = polygon[i];
            Vector2 b = polygon[(i + 1) % polygon.Count];
            float cross = a.x * b.y - b.x * a.y;
            area += cross;
            cx += (a.x + b.x) * cross;
            cy += (a.y + b.y) * cross;
        }
        if (Mathf.Abs(area) < 1e-6f)
        {
            // Degenerate cell: the plain average of its vertices
            Vector2 sum = Vector2.zero;
            foreach (Vector2 v in polygon)
            {
                sum += v;
            }
            return sum / polygon.Count;
        }
        return new Vector2(cx / (3f * area), cy / (3f * area));
    }
    #endregion

    #region Graph
    /// <summary>
    /// Delaunay triangulation of the points; each triangle's circumcentre is a Voronoi vertex.
    /// Each Delaunay edge gives the Voronoi edge between its two triangles' circumcentres (or, on
    /// the hull, the outward ray from the one triangle's), clipped to the map rectangle. Edges
    /// wholly outside the rectangle keep null corners; corners on the rectangle are border corners.
    /// </summary>
    private void BuildGraph()
    {
        foreach (Point p in points)
        {
            Center center = Center.Create();
            center.index = centers.Count;
            center.point = p;
            center.water = false;
            center.ocean = false;
            center.coast = false;
            center.border = false;
            center.biome = EBiome.Ocean;
            center.elevation = 0f;
            center.moisture = 0f;
            centers.Add(center);
        }
        if (points.Count < 2)
        {
            return;
        }

        var sites = new List<Vector2>(points.Count);
        foreach (Point p in points)
        {
            sites.Add(p.P);
        }
        var triangulation = new Triangulation(sites);

        // Delaunay edge (lower site, higher site) -> the triangles on it and their third sites
        var delaunayEdges = new Dictionary<long, int[]>();
        var edgeOrder = new List<long>();
        for (int t = 0; t < triangulation.triangles.Count; t++)
        {
            int[] tri = triangulation.triangles[t];
            for (int k = 0; k < 3; k++)
            {
                int a = tri[k];
                int b = tri[(k + 1) % 3];
                int c = tri[(k + 2) % 3];
                long key = Math.Min(a, b) * (long)sites.Count + Math.Max(a, b);
                int[] info;
                if (!delaunayEdges.TryGetValue(key, out info))
                {
                    info = new[] { Math.Min(a, b), Math.Max(a, b), t, c, -1 };
                    delaunayEdges.Add(key, info);
                    edgeOrder.Add(key);
                }
                else
                {
                    info[4] = t;
                }
            }
        }

        float extent = (sizeX + sizeZ) * 4f;
        foreach (long key in edgeOrder)
        {
            int[] info = delaunayEdges[key];
            Vector2 s0 = sites[info[0]];
            Vector2 s1 = sites[info[1]];
            Vector2 from = triangulation.circumcentres[info[2]];
            Vector2 to;
            if (info[4] >= 0)
            {
                to = triangulation.circumcentres[info[4]];
            }
            else
            {
                // Hull edge: the Voronoi edge leaves the circumcentre away from the third site.
                Vector2 direction = new Vector2(-(s1.y - s0.y), s1.x - s0.x).normalized;
                if (Vector2.Dot(direction, sites[info[3]] - s0) > 0f)
                {
                    direction = -direction;
                }
                to = from + direction * (extent + (from - new Vector2(sizeX * 0.5f, sizeZ * 0.5f)).magnitude);
            }

            Corner v0 = null;
            Corner v1 = null;
            Vector2 clipped0;
            Vector2 clipped1;
            if (ClipToMap(from, to, out clipped0, out clipped1))
            {
                v0 = MakeCorner(clipped0);
                v1 = MakeCorner(clipped1);
                if (v0 == v1)
                {
                    // Zero length: the two points only touch at one corner.
                    continue;
                }
            }

            var edge = new Edge();
            edge.index = edges.Count;
            edge.d0 = centers[info[0]];
            edge.d1 = centers[info[1]];
            edge.v0 = v0;
            edge.v1 = v1;
            if (v0 != null && v1 != null)
            {
                edge.midpoint = new Point((v0.point.P + v1.point.P) * 0.5f);
            }
            edges.Add(edge);

            edge.d0.borders.Add(edge);
            edge.d1.borders.Add(edge);
            edge.d0.neighbors.Add(edge.d1);
            edge.d1.neighbors.Add(edge.d0);
            foreach (Corner q in new[] { v0, v1 })
            {
                if (q == null)
                {
                    continue;
                }
                q.protrudes.Add(edge);
                q.touches.Add(edge.d0);
                q.touches.Add(edge.d1);
                edge.d0.corners.Add(q);
                edge.d1.corners.Add(q);
            }
            if (v0 != null && v1 != null)
            {
                v0.adjacent.Add(v1);
                v1.adjacent.Add(v0);
            }
        }

        foreach (Center p in centers)
        {
            foreach (Corner q in p.corners)
            {
                if (q.border)
                {
                    p.border = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Liang-Barsky clipping of the segment a-b to the map rectangle. Ends cut by a side lie
    /// exactly on it.
    /// </summary>
    private bool ClipToMap(Vector2 a, Vector2 b, out Vector2 clippedA, out Vector2 clippedB)
    {
        clippedA = a;
        clippedB = b;
        double dx = b.x - a.x;
        double dy = b.y - a.y;
        double t0 = 0.0;
        double t1 = 1.0;
        double[] p = { -dx, dx, -dy, dy };
        double[] q = { a.x, sizeX - a.x, a.y, sizeZ - a.y };
        for (int i = 0; i < 4; i++)
        {
            if (Math.Abs(p[i]) < 1e-12)
            {
                if (q[i] < 0.0)
                {
                    return false;
                }
                continue;
            }
            double r = q[i] / p[i];
            if (p[i] < 0.0)
            {
                if (r > t1)
                {
                    return false;
                }
                if (r > t0)
                {
                    t0 = r;
                }
            }
            else
            {
                if (r < t0)
                {
                    return false;
                }
                if (r < t1)
                {
                    t1 = r;
                }
            }
        }
        clippedA = SnapToMap(new Vector2((float)(a.x + t0 * dx), (float)(a.y + t0 * dy)));
        clippedB = SnapToMap(new Vector2((float)(a.x + t1 * dx), (float)(a.y + t1 * dy)));
        return true;
    }

    private Vector2 SnapToMap(Vector2 v)
    {
        const float snap = 0.001f;
        v.x = Mathf.Clamp(v.x, 0f, sizeX);
        v.y = Mathf.Clamp(v.y, 0f, sizeZ);
        if (v.x < snap) v.x = 0f;
        if (v.x > sizeX - snap) v.x = sizeX;
        if (v.y < snap) v.y = 0f;
        if (v.y > sizeZ - snap) v.y = sizeZ;
        return v;
    }

    private Corner MakeCorner(Vector2 position)
    {
        var point = new Point(position);
        int bucket = Mathf.FloorToInt(point.P.x);
        for (int b = bucket - 1; b <= bucket + 1; b++)
        {
            List<Corner> list;
            if (cornerBuckets.TryGetValue(b, out list))
            {
                foreach (Corner existing in list)
                {
                    if (existing.point == point)
                    {
                        return existing;
                    }
                }
            }
        }

        Corner q = Corner.Create();
        q.index = corners.Count;
        q.point = point;
        q.border = point.P.x <= 0f || point.P.x >= sizeX || point.P.y <= 0f || point.P.y >= sizeZ;
        q.ocean = false;
        q.water = false;
        q.coast = false;
        q.elevation = 0f;
        q.moisture = 0f;
        q.river = 0;
        q.watershed_size = 0;
        q.downslope = null;
        q.watershed = null;
        corners.Add(q);

        List<Corner> bucketList;
        if (!cornerBuckets.TryGetValue(bucket, out bucketList))
        {
            bucketList = new List<Corner>();
            cornerBuckets.Add(bucket, bucketList);
        }
        bucketList.Add(q);
        return q;
    }
    #endregion

    #region Elevation
    private bool Inside(Point p)
    {
        // The shapes work on -1..1 across the map in both directions.
        return islandShape(new Point(2f * (p.P.x / sizeX - 0.5f), 2f * (p.P.y / sizeZ - 0.5f)));
    }

    /// <summary>
    /// Corner elevation is the distance from the map edge, counted in steps over the corner graph:
    /// a step over water costs 0.01, a step over land 1 more, so land rises away from the coast.
    /// </summary>
    private void AssignCornerElevations()
    {
        bool moreRandomness = pointType == EPointType.Square || pointType == EPointType.Hexagon;
        var queue = new Queue<Corner>();
        foreach (Corner q in corners)
        {
            q.water = !Inside(q.point);
        }
        foreach (Corner q in corners)
        {
            if (q.border)
            {
                q.elevation = 0f;
                queue.Enqueue(q);
            }
            else
            {
                q.elevation = float.PositiveInfinity;
            }
        }
        while (queue.Count > 0)
        {
            Corner q = queue.Dequeue();
            foreach (Corner s in q.adjacent)
            {
                float newElevation = 0.01f + q.elevation;
                if (!q.water && !s.water)
                {
                    newElevation += 1f;
                    if (moreRandomness)
                    {
                        // Grid layouts would otherwise give terraced, regular slopes.
                        newElevation += (float)mapRandom.NextDouble();
                    }
                }
                if (newElevation < s.elevation)
                {
                    s.elevation = newElevation;
                    queue.Enqueue(s);
                }
            }
        }
        foreach (Corner q in corners)
        {
            if (float.IsPositiveInfinity(q.elevation))
            {
                // Not connected to the map edge
                q.elevation = 0f;
            }
        }
    }

    /// <summary>
    /// Polygons on the map edge are ocean, and so is any water polygon connected to them; other
    /// water polygons are lakes. Coast polygons touch both ocean and land; corners follow the
    /// polygons around them.
    /// </summary>
    private void AssignOceanCoastAndLand()
    {
        var queue = new Queue<Center>();
        foreach (Center p in centers)
        {
            int numWater = 0;
            p.ocean = false;
            foreach (Corner q in p.corners)
            {
                if (q.border)
                {
                    p.border = true;
                    p.ocean = true;
                    q.water = true;
                    queue.Enqueue(p);
                }
                if (q.water)
                {
                    numWater++;
                }
            }
            p.water = p.ocean || numWater >= p.corners.Count * LakeThreshold;
        }
        while (queue.Count > 0)
        {
            Center p = queue.Dequeue();
            foreach (Center r in p.neighbors)
            {
                if (r.water && !r.ocean)
                {
                    r.ocean = true;
                    queue.Enqueue(r);
                }
            }
        }

        foreach (Center p in centers)
        {
            int numOcean = 0;
            int numLand = 0;
            foreach (Center r in p.neighbors)
            {
                if (r.ocean) numOcean++;
                if (!r.water) numLand++;
            }
            p.coast = numOcean > 0 && numLand > 0;
        }

        foreach (Corner q in corners)
        {
            int numOcean = 0;
            int numLand = 0;
            foreach (Center p in q.touches)
            {
                if (p.ocean) numOcean++;
                if (!p.water) numLand++;
            }
            q.ocean = numOcean == q.touches.Count;
            q.coast = numOcean > 0 && numLand > 0;
            q.water = q.border || (numLand != q.touches.Count && !q.coast);
        }
    }

    private List<Corner> LandCorners()
    {
        var land = new List<Corner>();
        foreach (Corner q in corners)
        {
            if (!q.ocean && !q.coast)
            {
                land.Add(q);
            }
        }
        return land;
    }

    /// <summary>
    /// Spreads land elevations over 0..1 so that low land is common and peaks are rare: the
    /// corner at rank y (0..1) gets x with y = 1 - (1 - x / s)^2 solved for x, s = scale factor.
    /// </summary>
    private static void RedistributeElevations(List<Corner> land)
    {
        land.Sort(new CornerElevationComparer());
        for (int i = 0; i < land.Count; i++)
        {
            float y = land.Count > 1 ? i / (float)(land.Count - 1) : 0f;
            float x = Mathf.Sqrt(ElevationScaleFactor) - Mathf.Sqrt(ElevationScaleFactor * (1f - y));
            land[i].elevation = Mathf.Min(x, 1f);
        }
    }

    private void AssignPolygonElevations()
    {
        foreach (Center p in centers)
        {
            float sum = 0f;
            foreach (Corner q in p.corners)
            {
                sum += q.elevation;
            }
            p.elevation = p.corners.Count > 0 ? sum / p.corners.Count : 0f;
        }
    }
    #endregion

    /// <summary>
    /// Delaunay triangulation by incremental insertion (Bowyer-Watson) inside a large enclosing
    /// triangle, in double precision. Points are inserted in x order, so a triangle whose
    /// circumcircle lies wholly left of the current point is final and is no longer tested.
    /// </summary>
    private sealed class Triangulation
    {
        public readonly List<int[]> triangles = new List<int[]>();
        public readonly List<Vector2> circumcentres = new List<Vector2>();

        private struct Tri
        {
            public int a, b, c;
            public double cx, cy, r2;
        }

        private readonly double[] xs;
        private readonly double[] ys;

        public Triangulation(List<Vector2> sites)
        {
            int n = sites.Count;
            xs = new double[n + 3];
            ys = new double[n + 3];
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            for (int i = 0; i < n; i++)
            {
                xs[i] = sites[i].x;
                ys[i] = sites[i].y;
                minX = Math.Min(minX, xs[i]);
                minY = Math.Min(minY, ys[i]);
                maxX = Math.Max(maxX, xs[i]);
                maxY = Math.Max(maxY, ys[i]);
            }
            if (n < 3)
            {
                return;
            }

            double size = Math.Max(Math.Max(maxX - minX, maxY - minY), 1.0) * 1000.0;
            double midX = (minX + maxX) * 0.5;
            double midY = (minY + maxY) * 0.5;
            xs[n] = midX - size; ys[n] = midY - size;
            xs[n + 1] = midX + size; ys[n + 1] = midY - size;
            xs[n + 2] = midX; ys[n + 2] = midY + size;

            var open = new List<Tri> { MakeTri(n, n + 1, n + 2) };
            var closed = new List<Tri>();
            var order = new int[n];
            for (int i = 0; i < n; i++)
            {
                order[i] = i;
            }
            Array.Sort(order, (i, j) => xs[i] != xs[j] ? xs[i].CompareTo(xs[j]) : ys[i].CompareTo(ys[j]));

            var boundary = new Dictionary<long, int[]>();
            long stride = n + 3;
            foreach (int index in order)
            {
                double px = xs[index];
                double py = ys[index];
                boundary.Clear();
                for (int i = open.Count - 1; i >= 0; i--)
                {
                    Tri t = open[i];
                    double dx = px - t.cx;
                    if (dx > 0.0 && dx * dx > t.r2)
                    {
                        closed.Add(t);
                        RemoveAt(open, i);
                        continue;
                    }
                    double dy = py - t.cy;
                    if (dx * dx + dy * dy < t.r2 * (1.0 - 1e-12))
                    {
                        ToggleEdge(boundary, stride, t.a, t.b);
                        ToggleEdge(boundary, stride, t.b, t.c);
                        ToggleEdge(boundary, stride, t.c, t.a);
                        RemoveAt(open, i);
                    }
                }
                foreach (int[] edge in boundary.Values)
                {
                    open.Add(MakeTri(edge[0], edge[1], index));
                }
            }
            closed.AddRange(open);

            foreach (Tri t in closed)
            {
                if (t.a >= n || t.b >= n || t.c >= n || t.r2 < 0.0)
                {
                    continue;
                }
                triangles.Add(new[] { t.a, t.b, t.c });
                circumcentres.Add(new Vector2((float)t.cx, (float)t.cy));
            }
        }

        private static void RemoveAt(List<Tri> list, int i)
        {
            list[i] = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
        }

        // An edge shared by two removed triangles is inside the hole, so a second sight removes it.
        private static void ToggleEdge(Dictionary<long, int[]> boundary, long stride, int a, int b)
        {
            long key = Math.Min(a, b) * stride + Math.Max(a, b);
            if (!boundary.Remove(key))
            {
                boundary.Add(key, new[] { a, b });
            }
        }

        private Tri MakeTri(int a, int b, int c)
        {
            var t = new Tri { a = a, b = b, c = c };
            double bx = xs[b] - xs[a];
            double by = ys[b] - ys[a];
            double cx = xs[c] - xs[a];
            double cy = ys[c] - ys[a];
            double d = 2.0 * (bx * cy - by * cx);
            if (Math.Abs(d) < 1e-12)
            {
                // Three points in a line have no circumcircle; such a triangle never contains a
                // point and is left out of the result.
                t.cx = (xs[a] + xs[b] + xs[c]) / 3.0;
                t.cy = (ys[a] + ys[b] + ys[c]) / 3.0;
                t.r2 = -1.0;
                return t;
            }
            double b2 = bx * bx + by * by;
            double c2 = cx * cx + cy * cy;
            double ux = (cy * b2 - by * c2) / d;
            double uy = (bx * c2 - cx * b2) / d;
            t.cx = xs[a] + ux;
            t.cy = ys[a] + uy;
            t.r2 = ux * ux + uy * uy;
            return t;
        }
    }
}
