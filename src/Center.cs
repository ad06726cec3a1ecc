using System;
using System.Collections.Generic;
using UnityEngine;

    /// <summary>
    /// One map region. Instances are pooled: obtain them with Create and return them with Dispose
    /// instead of constructing them.
    /// </summary>
    public class Center
    {
        public int index;
        public Point point; // location
        public bool water; // lake or ocean
        public bool ocean; // ocean
        public bool coast; // land polygon touching an ocean
        public bool border; // at the edge of the map
        public EBiome biome;
        public float elevation; // 0.0-1.0
        public float moisture; // 0.0-1.0

        /// <summary>
        /// These sets rely on Equals and GetHashCode by point, so two regions at the same position
        /// count as one entry.
        /// </summary>
        public HashSet<Center> neighbors = new HashSet<Center>();
        public List<Edge> borders = new List<Edge>(10);
        public HashSet<Corner> corners = new HashSet<Corner>();

        private Center()
        {
            Init();
        }

        /// <summary>
        /// The pool is static and shared by every map.
        /// </summary>
        private static readonly Stack<Center> _pool = new Stack<Center>();

        public static Center Create()
        {
            Center result;
            if (_pool.Count > 0)
            {
                result = _pool.Pop();
                result.Init();
            }
            else
            {
                result = new Center();
            }

            return result;
        }

        /// <summary>
        /// Only the link collections are cleared. index, point, flags, biome, elevation and
        /// moisture keep their old values, so the caller of Create must set every field.
        /// </summary>
        public void Dispose()
        {
            neighbors.Clear();
            borders.Clear();
            corners.Clear();
            _pool.Push(this);
        }

        private void Init()
        {
            // Restores the starting capacity of 10 so a reused object keeps room for its usual
            // number of edges.
            if (this.borders.Capacity < 10) this.borders.Capacity = 10;
        }

        public override bool Equals(object obj)
        {
            if (obj is Center)
            {
                Center other = (Center) obj;
                return Equals(other);
            }
            return false;
        }

        /// <summary>
        /// Identity is the position alone, using Point's tolerance, and GetHashCode follows the
        /// same rule.
        /// </summary>
        public bool Equals(Center other)
        {
            return this.point == other.point;
        }

        public override int GetHashCode()
        {
            return point.GetHashCode();
        }

        public override string ToString()
        {
            return "Center: " + point.P;
        }
    }

    public class Corner
    {
        public int index;
        public Point point; // location
        public bool ocean; // ocean
        public bool water; // lake or ocean
        public bool coast; // touches ocean and land polygons
        public bool border; // at the edge of the map
        public float elevation; // 0.0-1.0
        public float moisture; // 0.0-1.0
        
        public int river; // 0 if no river, or volume of water in river
        public Corner downslope; // pointer to adjacent corner most downhill
        public Corner watershed; // pointer to corner downstream
        public int watershed_size;
        
        public HashSet<Center> touches = new HashSet<Center>();
        public List<Edge> protrudes = new List<Edge>(10);
        public HashSet<Corner> adjacent = new HashSet<Corner>();

        private Corner()
        {
            Init();
        }

        private static readonly Stack<Corner> _pool = new Stack<Corner>();

        public static Corner Create()
        {
            Corner result;
            if (_pool.Count > 0)
            {
                result = _pool.Pop();
                result.Init();
            }
            else
            {
                result = new Corner();
            }

            return result;
        }

        /// <summary>
        /// Only the links and the pointers to other corners are cleared. river, watershed_size and
        /// the scalar fields survive reuse.
        /// </summary>
        public void Dispose()
        {
            adjacent.Clear();
            touches.Clear();
            protrudes.Clear();
            downslope = null;
            watershed = null;
            _pool.Push(this);
        }

        private void Init()
        {
            if (this.protrudes.Capacity < 10) this.protrudes.Capacity = 10;
        }

        public override bool Equals(object obj)
        {
            if (obj is Corner)
            {
                Corner other = (Corner)obj;
                return this.Equals(other);
            }
            return false;
        }

        public bool Equals(Corner other)
        {
            return this.point == other.point;
        }

        public override int GetHashCode()
        {
            return this.point.GetHashCode();
        }
    }

    // Sort corners by elevation
    public class CornerElevationComparer : IComparer<Corner>
    {
        /// <summary>
        /// Sorts ascending. NaN elevations compare as equal to everything.
        /// </summary>
        public int Compare(Corner x, Corner y)
        {
            if (x.elevation < y.elevation)
            {
                return -1;
            }
            else if (x.elevation > y.elevation)
            {
                return 1;
            }

            return 0;
        }
    }

    // Sort corners by moisture
    public class CornerMoistureComparer : IComparer<Corner>
    {
        public int Compare(Corner x, Corner y)
        {
            if (x.moisture < y.moisture)
            {
                return -1;
            }
            else if (x.moisture > y.moisture)
            {
                return 1;
            }

            return 0;
        }
    }

    // Edge is a struct because we have a LOT of them.
    public struct Edge
    {
        // The Voronoi edge associated with this object.
        public int index;

        // One of the two Delaunay triangles associated with this edge.
        public Center d0;

        // The other Delaunay triangle associated with this edge.
        public Center d1;

        // One of the ends of the line segment.
        public Corner v0;

        // The other end of the line segment.
        public Corner v1;

        // The Voronoi edge, which isn't necessarily centered between
        // d0 and d1, depending on where the circumcircle is.
        public Point midpoint;

        // the rivers
        public int river;

        /// <summary>
        /// The default Edge: index 0 and every reference null.
        /// </summary>
        internal static readonly Edge Deleted = new Edge();

        public override string ToString()
        {
            return "v0=" + (v0 != null ? v0.point + "" : "") +
                ", v1=" + (v1 != null ? v1.point + "" : "");
        }
    }

    // A point object is just a wrapper around our use of Vector2.
    // Might go away later on, to be replaced with Vector2.
    public struct Point
    {
        private Vector2 p;

        public Point(float x, float y) : this()
        {
            this.P = new Vector2(x, y);
        }

        public Point(Vector2 p) : this()
        {
            this.P = p;
        }

        // Special Point: The point at infinity
        internal static readonly Point PointAtInfinity = new Point(float.NaN, float.NaN);

        // Our point
        public Vector2 P
        {
            get { return this.p; }
            // Every assignment rounds to four decimals, e.g. 0.123456 -> 0.1235, so values from
            // different computations line up.
            set { this.p = new Vector2((float)Math.Round(value.x, Precision), (float)Math.Round(value.y, Precision)); }
        }

        // We override Equals in case we ever compare two Point objects.
        public override bool Equals(object obj)
        {
            if (obj is Point)
            {
                Point other = (Point) obj;
                return this.Equals(other);
            }
            return false;
        }

        public bool Equals(Point other)
        {
            return this == other;
        }

        /// <summary>
        /// The coordinates are rounded to whole numbers and XORed, so nearby or mirrored points
        /// share a hash. For example, (0.2, 0.3) and (0.4, 0.1) both give 0, and (1, 2) and (2, 1)
        /// give the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 0;
            for (int i = 0; i < 2; i++)
            {
                hash ^= Mathf.RoundToInt(this.P[i]).GetHashCode();
            }
            return hash;
        }

        public override string ToString()
        {
            return this.P.ToString();
        }

        // when we divide two floats, the result may have some error in the
        // least signficant bits. So we round the point to just four decimal places.
        private const int Precision = 4;
        // Squared distance below which two points count as equal
        private const float Epsilon = 0.0001f;

        /// <summary>
        /// PointAtInfinity (both coordinates NaN) equals only itself. Any other pair is equal when
        /// its squared distance is below 0.0001, i.e. the distance is under 0.01: (0, 0) and
        /// (0.009, 0) give 0.000081, which counts as equal.
        /// </summary>
        public static bool operator ==(Point lhs, Point rhs)
        {
            bool lhsPai = float.IsNaN(lhs.P.x) && float.IsNaN(lhs.P.y);
            bool rhsPai = float.IsNaN(rhs.P.x) && float.IsNaN(rhs.P.y);

            if (lhsPai && rhsPai)
            {
                return true;
            }
            if (!lhsPai && rhsPai)
            {
                return false;
            }
            if (lhsPai && !rhsPai)
            {
                return false;
            }

            return Vector2.SqrMagnitude(lhs.P - rhs.P) < Epsilon;
        }

        public static bool operator !=(Point lhs, Point rhs)
        {
            return !(lhs == rhs);
        }
    }

    // Functions for determining if a point is inside or outside the island
    public static class IslandShape
    {
        // The radial island radius is based on overlapping sine waves
        public static float IslandFactor = 1.07f; // 1.0 means no small islands; 2.0 leads to a lot

        // Sine Circular Map IslandShape
        public static Func<Point, bool> MakeRadial(int seed, int minBumps, int maxBumps)
        {
            var rand = new System.Random(seed);

            // System.Random.Next excludes the upper bound, so maxBumps itself is never chosen.
            int bumps = rand.Next(minBumps, maxBumps);
            float startAngle = (float) rand.NextDouble() * 2 * Mathf.PI;
            float dipAngle = (float)rand.NextDouble() * 2 * Mathf.PI;
            float dipWidth = Mathf.Lerp(0.2f, 0.7f, (float)rand.NextDouble());

            return (Point q) =>
            {
                float angle = Mathf.Atan2(q.P.y, q.P.x);
                // Averages the square (max-axis) norm and the Euclidean norm, e.g. (0.3, 0.4) ->
                // 0.5 * (0.4 + 0.5) = 0.45.
                float length = 0.5f * (Mathf.Max(Mathf.Abs(q.P.x), Mathf.Abs(q.P.y)) + q.P.magnitude);

                float r1 = 0.5f + 0.40f * Mathf.Sin(startAngle + bumps * angle + Mathf.Cos((bumps + 3) * angle));
                float r2 = 0.7f - 0.20f * Mathf.Sin(startAngle + bumps * angle - Mathf.Sin((bumps + 2) * angle));
                // Atan2 gives an angle in -π..π while dipAngle lies in 0..2π, so the ±2π tests
                // catch dips that wrap around.
                if (Mathf.Abs(angle - dipAngle) < dipWidth
                    || Mathf.Abs(angle - dipAngle + (2 * Mathf.PI)) < dipWidth
                    || Mathf.Abs(angle - dipAngle - (2 * Mathf.PI)) < dipWidth)
                {
                    r1 = r2 = 0.2f;
                }
                // A point is land if it lies inside r1, or in the ring between r1 * IslandFactor
                // and r2. Inside the dip both radii are 0.2, so only the core remains land there.
                return (length < r1 || (length > r1 * IslandShape.IslandFactor && length < r2));
            };
        }

        // Perlin Noise Island Shape
        public static Func<Point, bool> MakePerlin(float[,] perlin)
        {
            // The grid is assumed square, since only dimension 0 is used for both axes.
            int halfPerlin2dLength = perlin.GetLength(0)/2;
            int perlin2dLengthMinusOne = perlin.GetLength(0) - 1;

            return (Point q) =>
            {
                float c = 0;
                // Maps -1..1 onto the grid, e.g. with length 256: -1 -> 0, 0 -> 128, and 1 -> 256,
                // which the clamp turns into 255.
                int x = (int)((q.P.x + 1)*halfPerlin2dLength);
                int y = (int)((q.P.y + 1)*halfPerlin2dLength);
                try
                {
                    c = perlin[Mathf.Clamp(x, 0, perlin2dLengthMinusOne), Mathf.Clamp(y, 0, perlin2dLengthMinusOne)];
                }
                catch (Exception e)
                {
                    Debug.LogError("Out of bounds: q=" + q + ", x=" + x + ", y=" + y + ", perlin.GetLength(0)=" + perlin.GetLength(0) + ", perlin.GetLength(1)=" + perlin.GetLength(1));

                    Debug.LogError(e);
                    throw;
                }

                // The land threshold rises with distance from the centre: 0.3 at the origin, 0.6
                // at radius 1. This makes land thin out towards the edges.
                return (c > 0.3f + 0.3f*q.P.sqrMagnitude);
            };
        }

        // Square-shaped island
        public static Func<Point, bool> MakeSquare()
        {
            return (Point q) => true;
        }

        /// <summary>
        /// perlin2d must be at least width x height. It is filled, rescaled in place and then
        /// returned.
        /// </summary>
        public static float[,] GeneratePerlin2D(ref float[,] perlin2d, int width, int height, int seed, int frequency, int numOctaves, float amplitude)
        {
            PerlinNoise perlinNoise = new PerlinNoise(seed);
            
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    perlin2d[x,y] = perlinNoise.FractalNoise2D(x, y, numOctaves, frequency, amplitude);
                }
            }

            perlin2d = Normalise(perlin2d, 0, 1);

            return perlin2d;
        }

        // Rescales the noise values into the range {normaliseMin, normaliseMax}.
        private static float[,] Normalise(float[,] perlin2d, int normaliseMin, int normaliseMax)
        {
            // calculate on array
            int x, y;
            int width = perlin2d.GetLength(0);
            int height = perlin2d.GetLength(1);

            // Get max and min value of noise
            float max = 0;
            float min = 1;
            for (y = 0; y < height; y++)
            {
                for (x = 0; x < width; x++)
                {
                    float cell = perlin2d[x, y];

                    if (cell < min)
                    {
                        min = cell;
                    }
                    else if (cell > max)
                    {
                        max = cell;
                    }
                }
            }

            // Calculating actual divider
            float scaleDivider = max - min;

            // Generate multiplier for the target range
            float multiplier = normaliseMax - normaliseMin;

            // Rescaling values to fit in range 0..1 and then into the target range
            for (y = 0; y < height; y++)
            {
                for (x = 0; x < width; x++)
                {
                    // Example: with min -0.5, max 0.5 and the range 0..1, a value of 0 becomes (0
                    // + 0.5) / 1 * 1 = 0.5.
                    float cell = (perlin2d[x, y] - min) / scaleDivider * multiplier;

                    perlin2d[x, y] = normaliseMin + cell;
                }
            }

            // return the normalised noise
            return perlin2d;
        }
    }
