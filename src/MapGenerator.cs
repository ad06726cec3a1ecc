/*
 * Generates island terrain for a Unity Terrain and divides it into licence areas. Go fixes seed
 * and variant, then returns a coroutine that does the terrain work in order: it splits the map
 * into cells, grows Voronoi island meshes in some of them and raycasts those meshes into the
 * shared TerrainHeights cache. It then sinks chosen Voronoi regions to the terrain base as deep
 * water, scatters trees over island cells and textures the terrain. CreateLicenseMapMeshes reads
 * its own heightmap snapshot into heightData, groups grid cells into licences, and builds a
 * collider mesh, a border strip mesh and a centre for each. All of it draws from System.Random
 * seeded with seed, so a seed repeats its random draws.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


[ExecuteInEditMode]
public partial class MapGenerator : MonoBehaviour
{
    /// <summary>
    /// Map extent along x and z in world units. It sizes the Voronoi maps, the rectangle that
    /// FindAvailableBounds splits, the licence grid and the island snap edges.
    /// </summary>
    public int sizeX = 600;
    public int sizeZ = 300;
    /// <summary>
    /// Seed for the System.Random instances created below and for the deep water Voronoi map. Go
    /// replaces it when given a positive override, and draws a new one only while it is 0.
    /// </summary>
    public int seed = 0;
    /// <summary>
    /// Passed with seed to the deep water Voronoi map. Go chooses it the same way as seed.
    /// </summary>
    public int variant = 0;
    /// <summary>
    /// CreateIslandMeshes lerps a random height scale between these two values, and MakeIslandMesh
    /// multiplies Voronoi elevations by it. For example, elevation 0.5 at scale 120 puts a vertex
    /// 60 units up.
    /// </summary>
    public float minIslandHeight = 100f;
    public float maxIslandHeight = 150f;
    /// <summary>
    /// Point count for the Voronoi map whose regions are deep water candidates. At zero or below,
    /// FindAvailablableCenters builds one region spanning the whole map instead.
    /// </summary>
    public int numberOfDeepWaterPoints = 100;
    /// <summary>
    /// Upper limit on the number of deep water regions chosen, applied after deepWaterRatio.
    /// </summary>
    public int maxDeepWaterCount = 100;
    /// <summary>
    /// Share of the available cells that get an island, truncated: 12 cells at 0.5 give 6 islands.
    /// </summary>
    [Range(0f, 1f)]
    public float islandRatio = 0.5f;
    /// <summary>
    /// Share of the candidates inside deepWaterBounds that are sunk, truncated and then capped by
    /// maxDeepWaterCount: 40 candidates at 0.5 give a target of 20.
    /// </summary>
    [Range(0f, 1f)]
    public float deepWaterRatio = 0.5f;
    /// <summary>
    /// Noise settings handed unchanged to Map.NewIsland, both for the deep water map and for each
    /// island map.
    /// </summary>
    public int perlin2dFrequency = 64;
    public int perlin2dNumberOfOctaves = 8;
    [Range(0f, 1f)]
    public float perlin2dAmplitude = 1f;
    /// <summary>
    /// Voronoi point count for each island map built in CreateIslandMeshes.
    /// </summary>
    public int numberOfPointsPerIsland = 200;
    /// <summary>
    /// World height added under every rasterised island hit. It is turned into the heightmap's 0..1
    /// range by dividing by the terrain height. The deep water pass uses yAdd + 2 as its threshold.
    /// </summary>
    public float yAdd = 150f;
    public Terrain terrain;
    public LocationSettings locationSettings;
    public TerrainToolkit terrainToolkit;
    /// <summary>
    /// Two ranges packed into each vector. FindAvailableBounds lerps one value from x..y and one
    /// from z..w of each vector, and passes both the vectors and the picks to BoundsSplitter.Split.
    /// </summary>
    public Vector4 islandMinSizeXRanges = new Vector4(200f, 600f, 600f, 1200f);
    public Vector4 islandMinSizeZRanges = new Vector4(200f, 600f, 600f, 1200f);
    /// <summary>
    /// CreateLicenseMapMeshes lays out a grid with twice this many cells per side, and cells with
    /// two even indices seed the licence groups: 5 gives a 10 by 10 grid and 25 seeds before empty
    /// cells are dropped.
    /// </summary>
    public int sqrtNumberOfLicenses = 5;
    /// <summary>
    /// Cells from FindAvailableBounds that intersect any of these boxes get no island.
    /// </summary>
    public Bounds[] safeAreaBounds;
    /// <summary>
    /// Deep water candidates whose centre point lies inside any of these boxes are dropped.
    /// </summary>
    public Bounds[] deepWaterSafeAreaBounds;
    /// <summary>
    /// Buckets for deep water candidates. A candidate joins the first box that contains its point,
    /// candidates outside all boxes are dropped, and the choosing loop takes regions from the
    /// buckets in turn.
    /// </summary>
    public Bounds[] deepWaterBounds;
    /// <summary>
    /// Tree attempts per island cell are its x size times its z size times this value, rounded: a
    /// 400 by 300 cell at 0.25 gives 30000 attempts.
    /// </summary>
    public float treePerSquareMeter = 0.25f;
    /// <summary>
    /// World height, divided by the terrain height, that a heightmap sample must reach before a
    /// tree is placed on it. It is compared with heights that already include yAdd.
    /// </summary>
    public float treeTerrainFloorHeight = 160f;
    /// <summary>
    /// Each tree's width and height scales are drawn from 1 - variation to 1 + variation, so 0.1
    /// gives 0.9 to 1.1.
    /// </summary>
    public float treeVariation = 0.1f;
    public bool showVoronoiLines;
    public bool showSafeAreaBounds;
    public bool showLicenseHelpLines;
    public bool showIslandBounds;
    public bool debugCreateDeepWater;
    /// <summary>
    /// Cells that received islands, in creation order and relative to this object's position.
    /// AddTrees2Terrain and the gizmos read it.
    /// </summary>
    public List<Bounds> islandBounds = new List<Bounds>();
    /// <summary>
    /// When not None, islands are shifted toward the named map edge and stretched to their cell's
    /// size.
    /// </summary>
    public ESnapType islandSnapType = ESnapType.None;
    /// <summary>
    /// Heightmap snapshot taken at the start of CreateLicenseMapMeshes. GetTerrainPointFromXZ reads
    /// only this array, so the licence centre checks depend on that method having loaded it.
    /// </summary>
    private float[,] heightData;
    /// <summary>
    /// Bit mask joining the layers named Terrain and Building, set in Awake.
    /// </summary>
    private int layerMask;

    /// <summary>
    /// Map edge that CreateIslandMeshes pushes an island against.
    /// </summary>
    public enum ESnapType
    {
        None,
        Top,
        Bottom,
        Left,
        Right,
    }

    /// <summary>
    /// How an outline segment meets the segment before or after it in the licence border strip.
    /// ClosedCorner is a turn like each of the four corners of a lone clockwise rectangle, and
    /// OpenCorner is a turn the other way. The value stays None when no joining segment is found or
    /// the two run in line.
    /// </summary>
    public enum EEdgeCorner
    {
        None,
        ClosedCorner,
        OpenCorner
    }

    /// <summary>
    /// Lazily filled copy of the whole heightmap, shared by the island, deep water and tree passes.
    /// Setting it to null forces a fresh read.
    /// </summary>
    private float[,] _terrainHeights;
    private Map _map;

    /// <summary>
    /// Voronoi map used by the debug gizmos and ToString. The getter creates an empty sizeX by
    /// sizeZ map on first read.
    /// </summary>
    public Map Map
    {
        get
        {
            if (_map == null)
            {
                _map = new Map(sizeX, sizeZ);
            }
            return _map;
        }
        set
        {
            _map = value;
        }
    }

    /// <summary>
    /// Reads the full heightmap, indexed [z, x], on first access and returns the same array
    /// afterwards. Writes through it therefore build up until a pass calls SetHeights.
    /// </summary>
    public float[,] TerrainHeights
    {
        get
        {
            if (_terrainHeights == null)
            {
                _terrainHeights = terrain.terrainData.GetHeights(0, 0, terrain.terrainData.heightmapWidth, terrain.terrainData.heightmapHeight);
            }
            return _terrainHeights;
        }
    }

    /// <summary>
    /// Editor gizmos for the selected object; each group is switched on by its own show flag.
    /// </summary>
    private void OnDrawGizmosSelected()
    {

        if (showVoronoiLines)
        {
            RenderDebugPolygons();
        }
        if (showSafeAreaBounds)
        {
            RenderSafePositions();
            RenderDeepWaterAreas();
        }
        if (showIslandBounds)
        {
            RenderIslandBounds();
        }
    }

    /// <summary>
    /// Builds layerMask by OR-ing the bits of the two named layers.
    /// </summary>
    private void Awake()
    {
        layerMask = 1 << LayerMask.NameToLayer("Terrain") | 1 << LayerMask.NameToLayer("Building");
    }

    /// <summary>
    /// Width in world units of the border strip drawn inside each licence outline. It is also the
    /// length of the corner debug line.
    /// </summary>
    private const float LicenseMapBorderWidth = 15;

    /// <summary>
    /// Sets seed and variant, then returns the generation coroutine without running it, so the
    /// caller must start or step it. A positive override wins; otherwise a stored nonzero value is
    /// kept and a zero is replaced by a random number from 1 to 9999999. The chosen values stay in
    /// the fields for later calls.
    /// </summary>
    public IEnumerator Go(int seedOverride, int variantOverride, bool makeDeepWater, bool addTrees, bool clearTrees, Action<float> progressCallback)
    {
        UnityEngine.Debug.Log(name + " Go seedOverride:" + seedOverride + " addTrees:" + addTrees);

        if (seedOverride > 0)
        {
            seed = seedOverride;
        }
        else if (seed == 0)
        {
            seed = UnityEngine.Random.Range(1, 10000000);
        }
        if (variantOverride > 0)
        {
            variant = variantOverride;
        }
        else if (variant == 0)
        {
            variant = UnityEngine.Random.Range(1, 10000000);
        }

        return AddIslandsAndDeepWater2TerrainCoroutine(makeDeepWater, addTrees, clearTrees, progressCallback);
    }

    /// <summary>
    /// Divides the map into licences in four stages. It builds a jittered grid of cells, grows seed
    /// cells into groups, merges groups that have no acceptable centre into a neighbour, then
    /// builds meshes. For each remaining group it returns a collider mesh of its cells, a border
    /// strip mesh along its outline, a centre and a deep water flag. The sizeX and sizeZ parameters
    /// hide the fields of the same names.
    /// </summary>
    public LicenseMeshesAndCenter[] CreateLicenseMapMeshes(
        int sizeX, int sizeZ)
    {
        // The grid and the growth choices repeat for a given seed; the centre searches draw
        // nothing from this generator.
        System.Random random = new System.Random(seed);

        // gridSize cells per side. Rows and columns that run out of room stay as zero-size default
        // Bounds and are dropped when the groups are seeded.
        int gridSize = (sqrtNumberOfLicenses * 2);
        Bounds[,] initialBounds = new Bounds[gridSize, gridSize];

        float minX;
        float maxX;
        float minZ;
        float maxZ;

        var terrainData = terrain.terrainData;
        // Snapshot for GetTerrainPointFromXZ; it has to be loaded before the
        // IsLicenseCenterPositionSafe calls below.
        heightData = terrainData.GetHeights(0, 0, terrainData.heightmapWidth, terrainData.heightmapHeight);

        // Average cell size. With sizeX 4000 and gridSize 10 it is 400, so widths fall between
        // max(132, 350) = 350 and 532.
        float averageGridWidth = (float)sizeX / gridSize;
        float averageGridHeight = (float)sizeZ / gridSize;

        float minSizeX = Mathf.Max(averageGridWidth * 0.33f, 350);
        float maxSizeX = averageGridWidth * 1.33f;
        // Row heights vary less than widths: with an average of 350 they fall between max(280,
        // 300) = 300 and 420.
        float minSizeZ = Mathf.Max(averageGridHeight * 0.8f, 300);
        float maxSizeZ = averageGridHeight * 1.2f;

        // Running z of the next row's bottom edge. The first row is given 425, later rows a random
        // height between minSizeZ and maxSizeZ.
        float latestMinimumZ = 0f;
        for (int z = 0; z < gridSize; z++)
        {
            float minimumZ = latestMinimumZ;
            latestMinimumZ += (z == 0) ? 425f : Mathf.Lerp(minSizeZ, maxSizeZ, (float)random.NextDouble());
            var maximumZ = Mathf.Min(latestMinimumZ, sizeZ);
            var skipFoward = false;
            // The last row stretches to sizeZ. Any other row that would leave less than 425 above
            // it also stretches to sizeZ and skips the next row. Rows after that start at sizeZ,
            // get zero height and are dropped later.
            if (z == gridSize - 1)
            {
                maximumZ = sizeZ;
            }
            else
            {
                var remainderZ = sizeZ - maximumZ;
                if (remainderZ < 425f)
                {
                    maximumZ = sizeZ;
                    latestMinimumZ = maximumZ;
                    skipFoward = true;
                }
            }

            minZ = minimumZ;
            maxZ = maximumZ;
            // switch direction left to right, then right to left
            if (z % 2 == 0)
            {
                //Left to right
                float latestMinimumX = 0f;
                for (int x = 0; x < gridSize; x++)
                {
                    float minimumX = latestMinimumX;
                    bool isCornerX = (z == 0 && x == 0) || (z == 0 && x == gridSize - 1) || (z == gridSize - 1 && x == gridSize - 1) || (z == gridSize - 1 && x == 0);
                    // Only the first and last cells of the first and last rows count as corners,
                    // and in this direction they use 500 instead of minSizeX as the lower width.
                    latestMinimumX += Mathf.Lerp((isCornerX) ? 500f : minSizeX, maxSizeX, (float)random.NextDouble());
                    var maximumX = latestMinimumX;
                    var skipFowardInner = false;
                    // The last column stretches to sizeX. Another column that leaves less than 500
                    // beside it at a corner, or 350 elsewhere, also stretches to sizeX and skips
                    // the next column. An overshoot past sizeX gives a negative remainder and
                    // lands here too, and the columns after it collapse to zero width.
                    if (x == gridSize - 1)
                    {
                        maximumX = sizeX;
                    }
                    else
                    {
                        var remainderX = sizeX - maximumX;
                        if (remainderX < ((isCornerX) ? 500f : 350f))
                        {
                            maximumX = sizeX;
                            latestMinimumX = maximumX;
                            skipFowardInner = true;
                        }
                    }

                    minX = minimumX;
                    maxX = maximumX;
                    var bounds = new Bounds();
                    bounds.SetMinMax(new Vector3(minX, 0f, minZ), new Vector3(maxX, 1f, maxZ));
                    // Stored as [row, column].
                    initialBounds[z, x] = bounds;

                    if (skipFowardInner)
                    {
                        // trigger a skip foward
                        x += 1;
                    }
                }
            }
            else
            {
                //Right to left
                float latestMaximumX = sizeX;
                // Odd rows are laid out from sizeX down to 0, so the stretched end cell falls at x
                // 0 instead of at sizeX. Widths here use minSizeX even at corners, while the
                // leftover test still uses 500 there.
                for (int x = gridSize - 1; x >= 0; x--)
                {
                    float maximumX = latestMaximumX;
                    bool isCornerX = (z == 0 && x == 0) || (z == 0 && x == gridSize - 1) || (z == gridSize - 1 && x == gridSize - 1) || (z == gridSize - 1 && x == 0);
                    latestMaximumX -= Mathf.Lerp(minSizeX, maxSizeX, (float)random.NextDouble());
                    // Clamped at 0, so an overshoot yields a cell ending at x 0 rather than below
                    // it.
                    var minimumX = Mathf.Max(latestMaximumX, 0f);
                    var skipFowardInner = false;
                    if (x == 0)
                    {
                        minimumX = 0f;
                    }
                    else
                    {
                        // minimumX is the room left toward x 0; if it is too small, this cell
                        // stretches to 0 and the next column is skipped.
                        var remainderX = minimumX;
                        if (remainderX < ((isCornerX) ? 500f : 350f))
                        {
                            minimumX = 0f;
                            latestMaximumX = minimumX;
                            skipFowardInner = true;
                        }
                    }

                    minX = minimumX;
                    maxX = maximumX;
                    var bounds = new Bounds();
                    bounds.SetMinMax(new Vector3(minX, 0f, minZ), new Vector3(maxX, 1f, maxZ));
                    initialBounds[z, x] = bounds;

                    if (skipFowardInner)
                    {
                        // trigger a skip foward
                        x -= 1;
                    }
                }
            }

            // if the bounds are too small, end the grid
            if (skipFoward)
            {
                // trigger a skip foward
                z += 1;
            }
        }

        var items = new List<LicenseMeshesAndCenter>();
        var stopwatch = DateTime.Now;
        // Licence groups, each a list of cells; possibleBounds holds the cells not yet assigned.
        List<List<Bounds>> actualBounds = new List<List<Bounds>>();
        List<Bounds> possibleBounds = new List<Bounds>();
        int actualColumnQ = 0;
        // Cells with both indices even each seed one group, so seeds sit on every other row and
        // column; all other cells wait in possibleBounds. Zero-size cells are skipped.
        for (int x = 0; x < gridSize; x++)
        {
            for (int z = 0; z < gridSize; z++)
            {
                if (Mathf.Approximately(initialBounds[x, z].size.x, 0f) || Mathf.Approximately(initialBounds[x, z].size.z, 0f))
                {
                    continue;
                }
                if (x % 2 == 0 && z % 2 == 0)
                {
                    actualBounds.Add(new List<Bounds>());
                    actualBounds[actualColumnQ].Add(initialBounds[x, z]);
                    actualColumnQ++;
                }
                else
                {
                    possibleBounds.Add(initialBounds[x, z]);
                }
            }
        }
        List<int> indexOfActualBounds = new List<int>();
        List<Bounds> dBounds = new List<Bounds>();
        var maxPossibleBoundsCount = 0;
        // Growth passes repeat while unassigned cells remain and the last pass assigned at least
        // one. A pass that assigns none ends the loop, and any cell that was never reached stays
        // outside every licence.
        while (possibleBounds.Count > 0 && maxPossibleBoundsCount != possibleBounds.Count)
        {
            maxPossibleBoundsCount = possibleBounds.Count;
            // Each group, including groups opened during this pass, takes at most one neighbour
            // per pass.
            for (int x = 0; x < actualBounds.Count; x++)
            {
                dBounds.Clear();
                dBounds.AddRange(actualBounds[x]);
                do
                {
                    // Members are tried in random order. A member with no free neighbour is struck
                    // from dBounds and another member is tried.
                    int dBoundIndex = random.Next(0, dBounds.Count);
                    var bigBoundA = dBounds[dBoundIndex];
                    // Expand adds to the size. A 400 by 350 cell gives A as 425 by 150 and B as
                    // 200 by 375 around the same centre. A reaches the cells to its left and
                    // right, B the cells above and below, and neither reaches a diagonal
                    // neighbour.
                    bigBoundA.Expand(new Vector3(25f, 0f, -200f));
                    var bigBoundB = dBounds[dBoundIndex];
                    bigBoundB.Expand(new Vector3(-200f, 0f, 25f));
                    indexOfActualBounds.Clear();
                    for (int i = 0; i < possibleBounds.Count; i++)
                    {
                        if (bigBoundA.Intersects(possibleBounds[i]) || bigBoundB.Intersects(possibleBounds[i]))
                        {
                            indexOfActualBounds.Add(i);
                        }
                    }
                    if (indexOfActualBounds.Count > 0)
                    {
                        int actualBoundIndex = random.Next(0, indexOfActualBounds.Count);
                        // Growth fills a group to at most three cells. Once a group is full, the
                        // chosen neighbour opens a new group of its own.
                        if (actualBounds[x].Count < 3)
                        {
                            actualBounds[x].Add(possibleBounds[indexOfActualBounds[actualBoundIndex]]);
                        }
                        else
                        {
                            actualBounds.Add(new List<Bounds>());
                            actualBounds[actualBounds.Count - 1].Add(possibleBounds[indexOfActualBounds[actualBoundIndex]]);
                        }
                        // Removing the taken cell keeps each cell in at most one group.
                        possibleBounds.RemoveAt(indexOfActualBounds[actualBoundIndex]);
                        break;
                    }
                    dBounds.RemoveAt(dBoundIndex);
                } while (dBounds.Count > 0);
            }
        }
        // split will ensure the bounds don't cross each other so we only need to check for center point clashes
        foreach (var boxCollider in terrain.GetComponentsInChildren<BoxCollider>(true))
        {
            // Box colliders under the terrain are switched on for the centre search and switched
            // off again after it.
            boxCollider.enabled = true;
        }
        // Slowish but seems okay
        for (int x = 0; x < actualBounds.Count; x++)
        {
            // A group keeps its place if any one of its cells yields an acceptable centre.
            bool licenseCenterFound = false;
            for (int idx = 0; idx < actualBounds[x].Count; idx++)
            {
                var bounds = actualBounds[x][idx];
                // The search stays 150 inside each side of the cell, starts at the middle (0.5)
                // and steps by 0.1 toward max x and max z; the three scans after this one cover
                // the other quadrants. With min.x 0 and max.x 700 the x range is 150 to 550, and
                // 0.5 gives 350.
                for (float percentX = 0.5f; percentX <= 1f; percentX += 0.1f)
                {
                    for (float percentZ = 0.5f; percentZ <= 1f; percentZ += 0.1f)
                    {
                        var x2 = bounds.min.x + 150f;
                        var x1 = Mathf.Lerp(x2, bounds.max.x - 150f, percentX);
                        var posY = 500f;
                        var z2 = bounds.min.z + 150f;
                        var possibleLicenseCenter = new Vector3(x1, posY, Mathf.Lerp(z2, bounds.max.z - 150f, percentZ));
                        // The y of 500 has no effect, because the test reads heights from
                        // heightData by x and z only.
                        licenseCenterFound = IsLicenseCenterPositionSafe(possibleLicenseCenter);
                        if (licenseCenterFound)
                        {
                            break;
                        }
                    }
                    if (licenseCenterFound)
                    {
                        break;
                    }
                }
                if (!licenseCenterFound)
                {
                    // try other direction
                    for (float percentX = 0.5f; percentX <= 1f; percentX += 0.1f)
                    {
                        for (float percentZ = 0.5f; percentZ >= 0f; percentZ -= 0.1f)
                        {
                            var x2 = bounds.min.x + 150f;
                            var x1 = Mathf.Lerp(x2, bounds.max.x - 150f, percentX);
                            var posY = 500f;
                            var z2 = bounds.min.z + 150f;
                            var possibleLicenseCenter = new Vector3(x1, posY, Mathf.Lerp(z2, bounds.max.z - 150f, percentZ));
                            licenseCenterFound = IsLicenseCenterPositionSafe(possibleLicenseCenter);
                            if (licenseCenterFound)
                            {
                                break;
                            }
                        }
                        if (licenseCenterFound)
                        {
                            break;
                        }
                    }

                }

                if (!licenseCenterFound)
                {
                    // try other direction
                    for (float percentX = 0.5f; percentX >= 0f; percentX -= 0.1f)
                    {
                        for (float percentZ = 0.5f; percentZ >= 0f; percentZ -= 0.1f)
                        {
                            var x2 = bounds.min.x + 150f;
                            var x1 = Mathf.Lerp(x2, bounds.max.x - 150f, percentX);
                            var posY = 500f;
                            var z2 = bounds.min.z + 150f;
                            var possibleLicenseCenter = new Vector3(x1, posY, Mathf.Lerp(z2, bounds.max.z - 150f, percentZ));
                            licenseCenterFound = IsLicenseCenterPositionSafe(possibleLicenseCenter);
                            if (licenseCenterFound)
                            {
                                break;
                            }
                        }
                        if (licenseCenterFound)
                        {
                            break;
                        }
                    }
                }

                if (!licenseCenterFound)
                {
                    // try other direction
                    for (float percentX = 0.5f; percentX >= 0f; percentX -= 0.1f)
                    {
                        for (float percentZ = 0.5f; percentZ <= 1f; percentZ += 0.1f)
                        {
                            var x2 = bounds.min.x + 150f;
                            var x1 = Mathf.Lerp(x2, bounds.max.x - 150f, percentX);
                            var posY = 500f;
                            var z2 = bounds.min.z + 150f;
                            var possibleLicenseCenter = new Vector3(x1, posY, Mathf.Lerp(z2, bounds.max.z - 150f, percentZ));
                            licenseCenterFound = IsLicenseCenterPositionSafe(possibleLicenseCenter);
                            if (licenseCenterFound)
                            {
                                break;
                            }
                        }
                        if (licenseCenterFound)
                        {
                            break;
                        }
                    }
                }
                if (licenseCenterFound)
                {
                    break;
                }
            }
            // A group with no acceptable centre joins the first other group that has a cell beside
            // one of its cells, found with the same side-only expansions as growth, and is then
            // removed. Stepping x back makes the loop visit the group that moved into this index.
            // A group with no neighbour is left as it is.
            if (!licenseCenterFound)
            {
                // find a neighbour and add this to it, then remove
                var foundNeighbour = false;
                for (int idx = 0; idx < actualBounds[x].Count; idx++)
                {
                    var bounds = actualBounds[x][idx];
                    var bigBoundA = bounds;
                    bigBoundA.Expand(new Vector3(25f, 0f, -200f));
                    var bigBoundB = bounds;
                    bigBoundB.Expand(new Vector3(-200f, 0f, 25f));
                    for (int i = 0; i < actualBounds.Count; i++)
                    {
                        if (i == x)
                        {
                            continue;
                        }
                        for (int j = 0; j < actualBounds[i].Count; j++)
                        {
                            if (bigBoundA.Intersects(actualBounds[i][j]) || bigBoundB.Intersects(actualBounds[i][j]))
                            {
                                foundNeighbour = true;
                                break;
                            }
                        }
                        if (foundNeighbour)
                        {
                            actualBounds[i].AddRange(actualBounds[x]);
                            break;
                        }
                    }
                    if (foundNeighbour)
                    {
                        actualBounds.RemoveAt(x);
                        --x;
                        break;
                    }
                }
            }
        }
        foreach (var boxCollider in terrain.GetComponentsInChildren<BoxCollider>(true))
        {
            boxCollider.enabled = false;
        }

        // Per-group buffers, cleared at the start of each group and reused: meshOne holds whole
        // cells for the collider, meshTwo the border strip.
        Dictionary<Point, int> meshTwoptPointsListIndex = new Dictionary<Point, int>();
        List<Vector3> meshTwoVertices = new List<Vector3>();
        List<int> meshTwoTriangles = new List<int>();
        Dictionary<Point, int> meshOnePointsListIndex = new Dictionary<Point, int>();
        List<Vector3> meshOneVertices = new List<Vector3>();
        List<int> meshOneTriangles = new List<int>();
        Dictionary<Point, Vector3> pointsDict = new Dictionary<Point, Vector3>();
        List<Point> trianglePoints = new List<Point>();
        List<int> segmentsOccurances = new List<int>();
        List<LineSegment> allSegments = new List<LineSegment>();
        List<LineSegment> outsideSegments = new List<LineSegment>();
        for (int index = 0; index < actualBounds.Count; index++)
        {
            meshTwoptPointsListIndex.Clear();
            meshTwoVertices.Clear();
            meshTwoTriangles.Clear();
            meshOnePointsListIndex.Clear();
            meshOneVertices.Clear();
            meshOneTriangles.Clear();
            segmentsOccurances.Clear();
            allSegments.Clear();
            outsideSegments.Clear();

            // Each cell adds two triangles to meshOne and splits its four sides at the corners of
            // touching cells in the same group. A stretch of side shared by two cells thus becomes
            // identical segments in both.
            for (int i = 0; i < actualBounds[index].Count; i++)
            {
                var bound = actualBounds[index][i];
                // Grown by 10 in x and z, so cells that only touch count as neighbours.
                var boundForPhysics = actualBounds[index][i];
                boundForPhysics.Expand(new Vector3(10f, 0f, 10f));
                var newBound = new LicenseBounds(bound);
                // Each side list starts with that side's two corners: the min-x side upward, the
                // max-z side rightward, the max-x side downward and the min-z side leftward. In
                // that order they trace the cell clockwise, with x to the right and z up.
                List<Point> pointsMinMaxX = new List<Point>();
                pointsMinMaxX.Add(new Point(bound.min.x, bound.min.z));
                pointsMinMaxX.Add(new Point(bound.min.x, bound.max.z));
                List<Point> pointsMinMaxZ = new List<Point>();
                pointsMinMaxZ.Add(new Point(bound.min.x, bound.max.z));
                pointsMinMaxZ.Add(new Point(bound.max.x, bound.max.z));
                List<Point> pointsMaxMinX = new List<Point>();
                pointsMaxMinX.Add(new Point(bound.max.x, bound.max.z));
                pointsMaxMinX.Add(new Point(bound.max.x, bound.min.z));

                List<Point> pointsMaxMinZ = new List<Point>();
                pointsMaxMinZ.Add(new Point(bound.max.x, bound.min.z));
                pointsMaxMinZ.Add(new Point(bound.min.x, bound.min.z));

                for (int j = 0; j < actualBounds[index].Count; j++)
                {
                    if (j == i || !boundForPhysics.Intersects(actualBounds[index][j]))
                    {
                        continue;
                    }
                    var newBoundSharesEdges = new LicenseBounds(actualBounds[index][j]);
                    for (int k = 0; k < newBound.edges.Count; k++)
                    {
                        // Edge k of this cell is compared with edge (k + 2) % 4 of the neighbour.
                        // When their fixed coordinate matches, neighbour endpoints strictly inside
                        // this side's span, and not equal to either end, become extra split
                        // points. For example, a side from z 0 to 600 beside a neighbour spanning
                        // z 200 to 900 gains the point at 200.
                        var checkSegment = (k + 2) % 4;
                        if (k == 0)
                        {
                            if (Mathf.Approximately(newBound.edges[k].p0.P.x, newBoundSharesEdges.edges[checkSegment].p0.P.x))
                            {
                                if (!Mathf.Approximately(newBound.edges[k].p0.P.y, newBoundSharesEdges.edges[checkSegment].p0.P.y) &&
                                !Mathf.Approximately(newBound.edges[k].p1.P.y, newBoundSharesEdges.edges[checkSegment].p0.P.y) &&
                                newBound.edges[k].p0.P.y < newBoundSharesEdges.edges[checkSegment].p0.P.y &&
                                newBoundSharesEdges.edges[checkSegment].p0.P.y < newBound.edges[k].p1.P.y)
                                {
                                    pointsMinMaxX.Add(newBoundSharesEdges.edges[checkSegment].p0);
                                }
                                if (!Mathf.Approximately(newBound.edges[k].p0.P.y, newBoundSharesEdges.edges[checkSegment].p1.P.y) &&
                                !Mathf.Approximately(newBound.edges[k].p1.P.y, newBoundSharesEdges.edges[checkSegment].p1.P.y) &&
                                newBound.edges[k].p0.P.y < newBoundSharesEdges.edges[checkSegment].p1.P.y &&
                                newBoundSharesEdges.edges[checkSegment].p1.P.y < newBound.edges[k].p1.P.y)
                                {
                                    pointsMinMaxX.Add(newBoundSharesEdges.edges[checkSegment].p1);
                                }
                            }
                        }
                        else if (k == 1)
                        {
                            if (Mathf.Approximately(newBound.edges[k].p0.P.y, newBoundSharesEdges.edges[checkSegment].p0.P.y))
                            {
                                if (!Mathf.Approximately(newBound.edges[k].p0.P.x, newBoundSharesEdges.edges[checkSegment].p0.P.x) && !Mathf.Approximately(newBound.edges[k].p1.P.x, newBoundSharesEdges.edges[checkSegment].p0.P.x) &&
                                newBound.edges[k].p0.P.x < newBoundSharesEdges.edges[checkSegment].p0.P.x && newBoundSharesEdges.edges[checkSegment].p0.P.x < newBound.edges[k].p1.P.x)
                                {
                                    pointsMinMaxZ.Add(newBoundSharesEdges.edges[checkSegment].p0);
                                }
                                if (!Mathf.Approximately(newBound.edges[k].p0.P.x, newBoundSharesEdges.edges[checkSegment].p1.P.x) && !Mathf.Approximately(newBound.edges[k].p1.P.x, newBoundSharesEdges.edges[checkSegment].p1.P.x) &&
                                newBound.edges[k].p0.P.x < newBoundSharesEdges.edges[checkSegment].p1.P.x && newBoundSharesEdges.edges[checkSegment].p1.P.x < newBound.edges[k].p1.P.x)
                                {
                                    pointsMinMaxZ.Add(newBoundSharesEdges.edges[checkSegment].p1);
                                }
                            }
                        }
                        else if (k == 2)
                        {
                            if (Mathf.Approximately(newBound.edges[k].p0.P.x, newBoundSharesEdges.edges[checkSegment].p0.P.x))
                            {
                                if (!Mathf.Approximately(newBound.edges[k].p0.P.y, newBoundSharesEdges.edges[checkSegment].p0.P.y) &&
                                !Mathf.Approximately(newBound.edges[k].p1.P.y, newBoundSharesEdges.edges[checkSegment].p0.P.y) &&
                                newBound.edges[k].p1.P.y < newBoundSharesEdges.edges[checkSegment].p0.P.y &&
                                newBoundSharesEdges.edges[checkSegment].p0.P.y < newBound.edges[k].p0.P.y)
                                {
                                    pointsMaxMinX.Add(newBoundSharesEdges.edges[checkSegment].p0);
                                }
                                if (!Mathf.Approximately(newBound.edges[k].p0.P.y, newBoundSharesEdges.edges[checkSegment].p1.P.y) &&
                                !Mathf.Approximately(newBound.edges[k].p1.P.y, newBoundSharesEdges.edges[checkSegment].p1.P.y) &&
                                newBound.edges[k].p1.P.y < newBoundSharesEdges.edges[checkSegment].p1.P.y &&
                                newBoundSharesEdges.edges[checkSegment].p1.P.y < newBound.edges[k].p0.P.y)
                                {
                                    pointsMaxMinX.Add(newBoundSharesEdges.edges[checkSegment].p1);
                                }
                            }
                        }
                        else if (k == 3)
                        {
                            if (Mathf.Approximately(newBound.edges[k].p0.P.y, newBoundSharesEdges.edges[checkSegment].p0.P.y))
                            {
                                if (!Mathf.Approximately(newBound.edges[k].p0.P.x, newBoundSharesEdges.edges[checkSegment].p0.P.x) &&
                                !Mathf.Approximately(newBound.edges[k].p1.P.x, newBoundSharesEdges.edges[checkSegment].p0.P.x) &&
                                newBound.edges[k].p1.P.x < newBoundSharesEdges.edges[checkSegment].p0.P.x &&
                                newBoundSharesEdges.edges[checkSegment].p0.P.x < newBound.edges[k].p0.P.x)
                                {
                                    pointsMaxMinZ.Add(newBoundSharesEdges.edges[checkSegment].p0);
                                }
                                if (!Mathf.Approximately(newBound.edges[k].p0.P.x, newBoundSharesEdges.edges[checkSegment].p1.P.x) &&
                                !Mathf.Approximately(newBound.edges[k].p1.P.x, newBoundSharesEdges.edges[checkSegment].p1.P.x) &&
                                newBound.edges[k].p1.P.x < newBoundSharesEdges.edges[checkSegment].p1.P.x &&
                                newBoundSharesEdges.edges[checkSegment].p1.P.x < newBound.edges[k].p0.P.x)
                                {
                                    pointsMaxMinZ.Add(newBoundSharesEdges.edges[checkSegment].p1);
                                }
                            }
                        }
                    }
                }
                // Each list is sorted along its side's direction, so consecutive points form that
                // side's segments in clockwise order.
                pointsMinMaxX.Sort(LicenseBounds.AscendingYComparer);
                for (int k = 0; k < pointsMinMaxX.Count - 1; k++)
                {
                    var newSegment = new LineSegment();
                    newSegment.p0 = pointsMinMaxX[k];
                    newSegment.p1 = pointsMinMaxX[k + 1];
                    allSegments.Add(newSegment);
                }
                pointsMinMaxZ.Sort(LicenseBounds.AscendingXComparer);
                for (int k = 0; k < pointsMinMaxZ.Count - 1; k++)
                {
                    var newSegment = new LineSegment();
                    newSegment.p0 = pointsMinMaxZ[k];
                    newSegment.p1 = pointsMinMaxZ[k + 1];
                    allSegments.Add(newSegment);
                }
                pointsMaxMinX.Sort(LicenseBounds.DecendingYComparer);
                for (int k = 0; k < pointsMaxMinX.Count - 1; k++)
                {
                    var newSegment = new LineSegment();
                    newSegment.p0 = pointsMaxMinX[k];
                    newSegment.p1 = pointsMaxMinX[k + 1];
                    allSegments.Add(newSegment);
                }
                pointsMaxMinZ.Sort(LicenseBounds.DecendingXComparer);
                for (int k = 0; k < pointsMaxMinZ.Count - 1; k++)
                {
                    var newSegment = new LineSegment();
                    newSegment.p0 = pointsMaxMinZ[k];
                    newSegment.p1 = pointsMaxMinZ[k + 1];
                    allSegments.Add(newSegment);
                }




                // Two triangles, (min,min)-(min,max)-(max,max) and (min,min)-(max,max)-(max,min),
                // cover the cell at y 0. AddTriangle gives them a common winding and reuses the
                // vertex index of any point already in the mesh.
                var a = new Point(bound.min.x, bound.min.z);
                var c = new Point(bound.min.x, bound.max.z);
                var b = new Point(bound.max.x, bound.max.z);
                trianglePoints.Clear();
                pointsDict.Clear();
                pointsDict[a] = new Vector3(a.P.x, 0f, a.P.y);
                pointsDict[c] = new Vector3(c.P.x, 0f, c.P.y);
                pointsDict[b] = new Vector3(b.P.x, 0f, b.P.y);
                trianglePoints.Add(a);
                trianglePoints.Add(c);
                trianglePoints.Add(b);
                AddTriangle(ref trianglePoints, ref meshOnePointsListIndex, ref meshOneVertices, ref pointsDict, ref meshOneTriangles);

                trianglePoints.Clear();
                pointsDict.Clear();
                var e = new Point(bound.min.x, bound.min.z);
                var d = new Point(bound.max.x, bound.max.z);
                var f = new Point(bound.max.x, bound.min.z);

                pointsDict[e] = new Vector3(e.P.x, 0f, e.P.y);
                pointsDict[d] = new Vector3(d.P.x, 0f, d.P.y);
                pointsDict[f] = new Vector3(f.P.x, 0f, f.P.y);
                trianglePoints.Add(e);
                trianglePoints.Add(d);
                trianglePoints.Add(f);

                AddTriangle(ref trianglePoints, ref meshOnePointsListIndex, ref meshOneVertices, ref pointsDict, ref meshOneTriangles);
            }


            // A segment with an equal twin, with the same ends in either order, is a seam between
            // two cells of the group. Only segments without a twin go to outsideSegments, which
            // together form the group's outline; two cells sharing a full side drop both copies of
            // it.
            for (int i = 0; i < allSegments.Count; i++)
            {
                var segment = allSegments[i];
                var foundSame = false;
                for (int j = 0; j < allSegments.Count; j++)
                {
                    if (i == j)
                    {
                        continue;
                    }
                    var segmentCheck = allSegments[j];
                    if ((segment.p0 == segmentCheck.p0 && segment.p1 == segmentCheck.p1) ||
                        (segment.p0 == segmentCheck.p1 && segment.p1 == segmentCheck.p0))
                    {
                        foundSame = true;
                        break;
                    }
                }
                if (!foundSame)
                {
                    outsideSegments.Add(segment);
                }
            }


            // For each outline segment, the joint with the outline segment that ends at its start
            // and the joint with the one that starts at its end are classified.
            for (int i = 0; i < outsideSegments.Count; i++)
            {
                var segment = outsideSegments[i];
                var foundSegmentNext = false;
                var foundSegmentLast = false;
                var edgeCornerNext = EEdgeCorner.None;
                var edgeCornerLast = EEdgeCorner.None;
                for (int j = 0; j < outsideSegments.Count; j++)
                {
                    if (i == j)
                    {
                        continue;
                    }
                    var foundCheck = outsideSegments[j];
                    // next found
                    if (segment.p0 == foundCheck.p1)
                    {
                        var normalizedStartSegment = (segment.p1.P - segment.p0.P);
                        normalizedStartSegment.Normalize();
                        var normalizedFoundCheck = (foundCheck.p1.P - foundCheck.p0.P);
                        normalizedFoundCheck.Normalize();
                        foundSegmentNext = true;
                        var dotP = Vector2.Dot(normalizedStartSegment, normalizedFoundCheck);
                        // straight continuations make no corner
                        if (!Mathf.Approximately(dotP, 1f) && !Mathf.Approximately(dotP, -1f))
                        {
                            var addedCorner = false;
                            // The branches test the joining segment's direction and which side of
                            // it this segment's far end lies on. In a clockwise rectangle, the top
                            // side from (0,H) to (W,H) has a predecessor going up from (0,0), and
                            // its own end at x W lies right of x 0, which gives ClosedCorner.
                            if (foundCheck.p0.P.y < foundCheck.p1.P.y)
                            {
                                if (segment.p1.P.x > foundCheck.p1.P.x)
                                {
                                    edgeCornerNext = EEdgeCorner.ClosedCorner;
                                    addedCorner = true;
                                }
                                else if (segment.p1.P.x < foundCheck.p1.P.x)
                                {
                                    edgeCornerNext = EEdgeCorner.OpenCorner;
                                    addedCorner = true;
                                }
                            }
                            if (!addedCorner && foundCheck.p0.P.y > foundCheck.p1.P.y)
                            {
                                if (segment.p1.P.x > foundCheck.p1.P.x)
                                {
                                    edgeCornerNext = EEdgeCorner.OpenCorner;
                                    addedCorner = true;
                                }
                                else if (segment.p1.P.x < foundCheck.p1.P.x)
                                {
                                    edgeCornerNext = EEdgeCorner.ClosedCorner;
                                    addedCorner = true;
                                }
                            }
                            if (!addedCorner && foundCheck.p0.P.x < foundCheck.p1.P.x)
                            {
                                if (segment.p1.P.y > foundCheck.p1.P.y)
                                {
                                    edgeCornerNext = EEdgeCorner.OpenCorner;
                                    addedCorner = true;
                                }
                                else if (segment.p1.P.y < foundCheck.p1.P.y)
                                {
                                    edgeCornerNext = EEdgeCorner.ClosedCorner;
                                    addedCorner = true;
                                }
                            }
                            if (!addedCorner && foundCheck.p0.P.x > foundCheck.p1.P.x)
                            {
                                if (segment.p1.P.y > foundCheck.p1.P.y)
                                {
                                    edgeCornerNext = EEdgeCorner.ClosedCorner;
                                }
                                else if (segment.p1.P.y < foundCheck.p1.P.y)
                                {
                                    edgeCornerNext = EEdgeCorner.OpenCorner;
                                }
                            }
                        }
                    }
                    // last found
                    if (segment.p1 == foundCheck.p0)
                    {
                        var normalizedStartSegment = (segment.p1.P - segment.p0.P);
                        normalizedStartSegment.Normalize();
                        var normalizedFoundCheck = (foundCheck.p1.P - foundCheck.p0.P);
                        normalizedFoundCheck.Normalize();
                        foundSegmentLast = true;
                        var dotP = Vector2.Dot(normalizedStartSegment, normalizedFoundCheck);
                        // straight continuations make no corner
                        if (!Mathf.Approximately(dotP, 1f) && !Mathf.Approximately(dotP, -1f))
                        {
                            var addedCorner = false;
                            // The same test seen from the segment that follows. For the left side
                            // going up to (0,H), the top side runs on to x W, right of the shared
                            // point, which gives ClosedCorner.
                            if (segment.p0.P.y < segment.p1.P.y)
                            {
                                if (foundCheck.p1.P.x > segment.p1.P.x)
                                {
                                    edgeCornerLast = EEdgeCorner.ClosedCorner;
                                    addedCorner = true;
                                }
                                else if (foundCheck.p1.P.x < segment.p1.P.x)
                                {
                                    edgeCornerLast = EEdgeCorner.OpenCorner;
                                    addedCorner = true;
                                }
                            }
                            if (!addedCorner && segment.p0.P.y > segment.p1.P.y)
                            {
                                if (foundCheck.p1.P.x > segment.p1.P.x)
                                {
                                    edgeCornerLast = EEdgeCorner.OpenCorner;
                                    addedCorner = true;
                                }
                                else if (foundCheck.p1.P.x < segment.p1.P.x)
                                {
                                    edgeCornerLast = EEdgeCorner.ClosedCorner;
                                    addedCorner = true;
                                }
                            }
                            if (!addedCorner && segment.p0.P.x < segment.p1.P.x)
                            {
                                if (foundCheck.p1.P.y > segment.p1.P.y)
                                {
                                    edgeCornerLast = EEdgeCorner.OpenCorner;
                                    addedCorner = true;
                                }
                                else if (foundCheck.p1.P.y < segment.p1.P.y)
                                {
                                    edgeCornerLast = EEdgeCorner.ClosedCorner;
                                    addedCorner = true;
                                }
                            }
                            if (!addedCorner && segment.p0.P.x > segment.p1.P.x)
                            {
                                if (foundCheck.p1.P.y > segment.p1.P.y)
                                {
                                    edgeCornerLast = EEdgeCorner.ClosedCorner;
                                }
                                else if (foundCheck.p1.P.y < segment.p1.P.y)
                                {
                                    edgeCornerLast = EEdgeCorner.OpenCorner;
                                }
                            }
                        }
                    }
                    if (foundSegmentNext && foundSegmentLast)
                    {
                        break;
                    }
                }
                // lSegment turns the segment direction a quarter turn, (x, z) to (z, -x), and
                // scales it to the border width. On the clockwise outline it points into the
                // licence, so the strip lies inside the outline. lSegment2 points back along the
                // segment: a segment from (0,0) to (0,600) gets lSegment (15,0) and lSegment2
                // (0,-15).
                var normalizedSegment = (segment.p1.P - segment.p0.P);
                var lSegment = new Vector2(normalizedSegment.y, -normalizedSegment.x);
                lSegment.Normalize();
                lSegment.x *= LicenseMapBorderWidth;
                lSegment.y *= LicenseMapBorderWidth;
                var lSegment2 = new Vector2(-normalizedSegment.x, -normalizedSegment.y);
                lSegment2.Normalize();
                lSegment2.x *= LicenseMapBorderWidth;
                lSegment2.y *= LicenseMapBorderWidth;
                trianglePoints.Clear();
                pointsDict.Clear();
                var ang1 = Vector2.zero;
                // A closed corner at the start moves the strip's first end 15 forward along the
                // segment; a square further down fills that gap.
                if (edgeCornerNext == EEdgeCorner.ClosedCorner)
                {
                    ang1 = -lSegment2;
                }
                var v1 = new Point(segment.p0.P + ang1);
                var ang1b = Vector2.zero;
                // A closed corner at the far end pulls the strip back 15 from the end point. That
                // corner square is then covered by the start square of the following segment.
                if (edgeCornerLast == EEdgeCorner.ClosedCorner)
                {
                    ang1b = lSegment2;
                }
                var v1b = new Point(segment.p1.P + ang1b);
                var v2 = new Point(v1b.P + lSegment);
                pointsDict[v1] = new Vector3(v1.P.x, 0f, v1.P.y);
                pointsDict[v1b] = new Vector3(v1b.P.x, 0f, v1b.P.y);
                pointsDict[v2] = new Vector3(v2.P.x, 0f, v2.P.y);
                trianglePoints.Add(v1);
                trianglePoints.Add(v1b);
                trianglePoints.Add(v2);
                AddTriangle(ref trianglePoints, ref meshTwoptPointsListIndex, ref meshTwoVertices, ref pointsDict, ref meshTwoTriangles);
                // Vertices that lie on the outline itself are recorded, so their UV can become
                // (0,1) while the offset vertices keep (1,1).
                if (!segmentsOccurances.Contains(meshTwoptPointsListIndex[v1]))
                {
                    segmentsOccurances.Add(meshTwoptPointsListIndex[v1]);
                }
                if (!segmentsOccurances.Contains(meshTwoptPointsListIndex[v1b]))
                {
                    segmentsOccurances.Add(meshTwoptPointsListIndex[v1b]);
                }
                trianglePoints.Clear();
                pointsDict.Clear();

                // The second triangle closes the quad between the outline and the offset line; v4b
                // is the same position as v1.
                var ang2 = Vector2.zero;
                if (edgeCornerLast == EEdgeCorner.ClosedCorner)
                {
                    ang2 = lSegment2;
                }
                var v3 = new Point(segment.p1.P + ang2 + lSegment);
                var ang3 = Vector2.zero;
                if (edgeCornerNext == EEdgeCorner.ClosedCorner)
                {
                    ang3 = -lSegment2;
                }
                var v4 = new Point(segment.p0.P + ang3 + lSegment);
                var v4b = new Point(segment.p0.P + ang3);
                pointsDict[v3] = new Vector3(v3.P.x, 0f, v3.P.y);
                pointsDict[v4] = new Vector3(v4.P.x, 0f, v4.P.y);
                pointsDict[v4b] = new Vector3(v4b.P.x, 0f, v4b.P.y);
                trianglePoints.Add(v3);
                trianglePoints.Add(v4);
                trianglePoints.Add(v4b);
                AddTriangle(ref trianglePoints, ref meshTwoptPointsListIndex, ref meshTwoVertices, ref pointsDict, ref meshTwoTriangles);

                // Start square for a closed corner: the border-width square between the segment
                // start and the inset strip end, split into two triangles.
                if (edgeCornerNext == EEdgeCorner.ClosedCorner)
                {
                    trianglePoints.Clear();
                    pointsDict.Clear();
                    var ang4 = -lSegment2;
                    var v5 = new Point(segment.p0.P);
                    var v5b = new Point(segment.p0.P + ang4);
                    var v5c = new Point(v5b.P + lSegment);
                    pointsDict[v5] = new Vector3(v5.P.x, 0f, v5.P.y);
                    pointsDict[v5b] = new Vector3(v5b.P.x, 0f, v5b.P.y);
                    pointsDict[v5c] = new Vector3(v5c.P.x, 0f, v5c.P.y);
                    trianglePoints.Add(v5);
                    trianglePoints.Add(v5b);
                    trianglePoints.Add(v5c);
                    AddTriangle(ref trianglePoints, ref meshTwoptPointsListIndex, ref meshTwoVertices, ref pointsDict, ref meshTwoTriangles);
                    if (!segmentsOccurances.Contains(meshTwoptPointsListIndex[v5]))
                    {
                        segmentsOccurances.Add(meshTwoptPointsListIndex[v5]);
                    }
                    trianglePoints.Clear();
                    pointsDict.Clear();
                    var ang5 = -lSegment2;
                    var v6 = new Point(segment.p0.P + ang5 + lSegment);
                    var v7 = new Point(segment.p0.P + lSegment);
                    var v8 = new Point(segment.p0.P);
                    pointsDict[v6] = new Vector3(v6.P.x, 0f, v6.P.y);
                    pointsDict[v7] = new Vector3(v7.P.x, 0f, v7.P.y);
                    pointsDict[v8] = new Vector3(v8.P.x, 0f, v8.P.y);
                    trianglePoints.Add(v6);
                    trianglePoints.Add(v7);
                    trianglePoints.Add(v8);
                    AddTriangle(ref trianglePoints, ref meshTwoptPointsListIndex, ref meshTwoVertices, ref pointsDict, ref meshTwoTriangles);
                }

                // At an open corner the far end is extended by a square of the border width beyond
                // the end point, split into two triangles.
                if (edgeCornerLast == EEdgeCorner.OpenCorner)
                {
                    trianglePoints.Clear();
                    pointsDict.Clear();
                    var ang5 = -lSegment2;
                    var v6 = new Point(segment.p1.P);
                    var v7 = new Point(segment.p1.P + ang5);
                    var v8 = new Point(v7.P + lSegment);
                    pointsDict[v6] = new Vector3(v6.P.x, 0f, v6.P.y);
                    pointsDict[v7] = new Vector3(v7.P.x, 0f, v7.P.y);
                    pointsDict[v8] = new Vector3(v8.P.x, 0f, v8.P.y);
                    trianglePoints.Add(v6);
                    trianglePoints.Add(v7);
                    trianglePoints.Add(v8);
                    AddTriangle(ref trianglePoints, ref meshTwoptPointsListIndex, ref meshTwoVertices, ref pointsDict, ref meshTwoTriangles);
                    if (!segmentsOccurances.Contains(meshTwoptPointsListIndex[v6]))
                    {
                        segmentsOccurances.Add(meshTwoptPointsListIndex[v6]);
                    }
                    trianglePoints.Clear();
                    pointsDict.Clear();
                    var ang6 = -lSegment2;
                    var v9 = new Point(segment.p1.P + ang6 + lSegment);
                    var v10 = new Point(segment.p1.P + lSegment);
                    var v11 = new Point(segment.p1.P);
                    pointsDict[v9] = new Vector3(v9.P.x, 0f, v9.P.y);
                    pointsDict[v10] = new Vector3(v10.P.x, 0f, v10.P.y);
                    pointsDict[v11] = new Vector3(v11.P.x, 0f, v11.P.y);
                    trianglePoints.Add(v9);
                    trianglePoints.Add(v10);
                    trianglePoints.Add(v11);
                    AddTriangle(ref trianglePoints, ref meshTwoptPointsListIndex, ref meshTwoVertices, ref pointsDict, ref meshTwoTriangles);
                }
            }




            // Centre search for the group. maxPosition stays Vector3.zero and isDeepWater stays
            // false if no sample passes the safety test.
            Vector3 maxPosition = Vector3.zero;
            float bestScore = Single.MinValue;
            float minimumHeight = Single.MaxValue;
            bool isDeepWater = false;


            foreach (var boxCollider in terrain.GetComponentsInChildren<BoxCollider>(true))
            {
                boxCollider.enabled = true;
            }
            // Each cell is scanned in the same four-quadrant order as before. The scans and the
            // loop over cells stop as soon as a sample's floor lies within 5 of the terrain base,
            // because that sample has already become the deep water centre; otherwise all passing
            // samples are scored and the best is kept.
            for (int i = 0; i < actualBounds[index].Count; i++)
            {
                var bounds = actualBounds[index][i];
                // The area weights the depth in the score, so a larger cell at the same depth
                // wins.
                float area = bounds.size.x * bounds.size.z;
                for (float percentX = 0.5f; percentX <= 1f; percentX += 0.1f)
                {
                    for (float percentZ = 0.5f; percentZ <= 1f; percentZ += 0.1f)
                    {
                        var x2 = bounds.min.x + 150f;
                        var x1 = Mathf.Lerp(x2, bounds.max.x - 150f, percentX);
                        var posY = 500f;
                        var z2 = bounds.min.z + 150f;
                        Vector3 pos = new Vector3(x1, posY, Mathf.Lerp(z2, bounds.max.z - 150f, percentZ));
                        CheckForDeepWaterAndSetLicenseCenter(
                            pos, ref isDeepWater, area, ref bestScore, bounds.center.y, ref minimumHeight, ref maxPosition);
                        if (minimumHeight < this.terrain.transform.position.y + 5f)
                        {
                            break;
                        }
                    }
                    if (minimumHeight < this.terrain.transform.position.y + 5f)
                    {
                        break;
                    }
                }
                if (minimumHeight >= this.terrain.transform.position.y + 5f)
                {
                    // try other direction
                    for (float percentX = 0.5f; percentX <= 1f; percentX += 0.1f)
                    {
                        for (float percentZ = 0.5f; percentZ >= 0; percentZ -= 0.1f)
                        {
                            var x2 = bounds.min.x + 150f;
                            var x1 = Mathf.Lerp(x2, bounds.max.x - 150f, percentX);
                            var posY = 500f;
                            var z2 = bounds.min.z + 150f;
                            Vector3 pos = new Vector3(x1, posY, Mathf.Lerp(z2, bounds.max.z - 150f, percentZ));
                            CheckForDeepWaterAndSetLicenseCenter(
                                pos, ref isDeepWater, area, ref bestScore, bounds.center.y, ref minimumHeight, ref maxPosition);
                            if (minimumHeight < this.terrain.transform.position.y + 5f)
                            {
                                break;
                            }
                        }
                        if (minimumHeight < this.terrain.transform.position.y + 5f)
                        {
                            break;
                        }
                    }
                }
                if (minimumHeight >= this.terrain.transform.position.y + 5f)
                {
                    // try other direction
                    for (float percentX = 0.5f; percentX >= 0f; percentX -= 0.1f)
                    {
                        for (float percentZ = 0.5f; percentZ >= 0; percentZ -= 0.1f)
                        {
                            var x2 = bounds.min.x + 150f;
                            var x1 = Mathf.Lerp(x2, bounds.max.x - 150f, percentX);
                            var posY = 500f;
                            var z2 = bounds.min.z + 150f;
                            Vector3 pos = new Vector3(x1, posY, Mathf.Lerp(z2, bounds.max.z - 150f, percentZ));
                            CheckForDeepWaterAndSetLicenseCenter(
                                pos, ref isDeepWater, area, ref bestScore, bounds.center.y, ref minimumHeight, ref maxPosition);
                            if (minimumHeight < this.terrain.transform.position.y + 5f)
                            {
                                break;
                            }
                        }
                        if (minimumHeight < this.terrain.transform.position.y + 5f)
                        {
                            break;
                        }
                    }
                }
                if (minimumHeight >= this.terrain.transform.position.y + 5f)
                {
                    // try other direction
                    for (float percentX = 0.5f; percentX >= 0f; percentX -= 0.1f)
                    {
                        for (float percentZ = 0.5f; percentZ <= 1; percentZ += 0.1f)
                        {
                            var x2 = bounds.min.x + 150f;
                            var x1 = Mathf.Lerp(x2, bounds.max.x - 150f, percentX);
                            var posY = 500f;
                            var z2 = bounds.min.z + 150f;
                            Vector3 pos = new Vector3(x1, posY, Mathf.Lerp(z2, bounds.max.z - 150f, percentZ));
                            CheckForDeepWaterAndSetLicenseCenter(
                                pos, ref isDeepWater, area, ref bestScore, bounds.center.y, ref minimumHeight, ref maxPosition);
                            if (minimumHeight < this.terrain.transform.position.y + 5f)
                            {
                                break;
                            }
                        }
                        if (minimumHeight < this.terrain.transform.position.y + 5f)
                        {
                            break;
                        }
                    }
                }
                if (minimumHeight < this.terrain.transform.position.y + 5f)
                {
                    break;
                }
            }
            foreach (var boxCollider in terrain.GetComponentsInChildren<BoxCollider>(true))
            {
                boxCollider.enabled = false;
            }
            // The edge mesh UVs are (1,1) everywhere, then (0,1) on the recorded outline vertices,
            // so u runs from 0 at the outline to 1 at the strip's inner edge.
            var meshTwo = new Mesh();
            var uvs2 = new Vector2[meshTwoVertices.Count];
            for (int i = 0; i < meshTwoVertices.Count; i++)
            {
                uvs2[i] = new Vector2(1f, 1f);
            }
            for (int i = 0; i < segmentsOccurances.Count; i++)
            {
                uvs2[segmentsOccurances[i]] = new Vector2(0f, 1f);
            }
            meshTwo.vertices = meshTwoVertices.ToArray();
            meshTwo.triangles = meshTwoTriangles.ToArray();
            meshTwo.uv = uvs2;
            meshTwo.Optimize();
            meshTwo.RecalculateNormals();


            var meshOne = new Mesh();
            var uvs1 = new Vector2[meshOneVertices.Count];
            for (int i = 0; i < meshOneVertices.Count; i++)
            {
                uvs1[i] = new Vector2(1f, 1f);
            }
            meshOne.vertices = meshOneVertices.ToArray();
            meshOne.triangles = meshOneTriangles.ToArray();
            meshOne.uv = uvs1;
            meshOne.Optimize();
            meshOne.RecalculateNormals();

            LicenseMeshesAndCenter licenseMeshesAndCenter = new LicenseMeshesAndCenter();
            licenseMeshesAndCenter.colliderMesh = meshOne;
            licenseMeshesAndCenter.edgeMesh = meshTwo;
            licenseMeshesAndCenter.center = maxPosition;
            licenseMeshesAndCenter.deepWater = isDeepWater;
            // The group's own cell list is stored, not a copy.
            licenseMeshesAndCenter.licenseBounds = actualBounds[index];
            items.Add(licenseMeshesAndCenter);
        }
        return items.ToArray();
    }

    /// <summary>
    /// Full generation run, in an order that matters. Deep water choice, island seeds and island
    /// cell picks share one System.Random, so changing the number of draws in an earlier step
    /// changes every later choice. Island heights reach the terrain data before the deep water pass
    /// raycasts the terrain collider, and trees read the heights left by both passes. Progress runs
    /// 0 to 0.25 for islands, to 0.5 for rasterising, to 0.75 for deep water, then 1.
    /// </summary>
    public IEnumerator AddIslandsAndDeepWater2TerrainCoroutine(bool makeDeepWater, bool addTrees, bool clearTrees,
        Action<float> progressCallback)
    {
        UnityEngine.Debug.Log("AddIslandsAndDeepWater2TerrainCoroutine");
        // Hands control back once before the heavy work begins.
        yield return 0;

        var starTime = DateTime.Now;
        // Dropping the cache makes TerrainHeights reread the terrain, so this run starts from the
        // heightmap as it is now.
        _terrainHeights = null;

        var meshGOs = new List<GameObject>();

        // Cells that may hold islands, with those touching safeAreaBounds already removed.
        var availableBounds = FindAvailableBounds(islandMinSizeXRanges, islandMinSizeZRanges, safeAreaBounds);

        var deepWaterCenters = FindAvailablableCenters(numberOfDeepWaterPoints, deepWaterSafeAreaBounds);
        var availableDeepWaterCenters = new List<List<Center>>();

        UnityEngine.Debug.Log("ChooseDeepWaterAreas");
        yield return 0;

        for (int i = 0; i < deepWaterBounds.Length; i++)
        {
            availableDeepWaterCenters.Add(new List<Center>());
        }
        var totalAvailableDeepWater = 0;
        // A candidate goes only into the first deepWaterBounds box that contains its point;
        // point.P.y is the z coordinate.
        foreach (var c in deepWaterCenters)
        {
            for (int i = 0; i < deepWaterBounds.Length; i++)
            {
                var bounds = deepWaterBounds[i];
                if (bounds.Contains(new Vector3(c.point.P.x, 0f, c.point.P.y)))
                {
                    availableDeepWaterCenters[i].Add(c);
                    totalAvailableDeepWater++;
                    break;
                }
            }
        }
        // Seeded afresh, so this sequence does not depend on the draws made inside
        // FindAvailableBounds.
        System.Random random = new System.Random(seed);
        var chosenDeepWaterCenters = new List<Center>();
        var numberOfChosenDeepWaterCenters = 0;
        // 40 candidates at ratio 0.5 with a cap of 100 give 20.
        var numberOfDeepWaters = Math.Min((int)(totalAvailableDeepWater * deepWaterRatio), maxDeepWaterCount);
        int bucketOn = 0;
        int lastBucketUsed = -1;
        // Round-robin over the buckets. Choosing a region makes its bucket lastBucketUsed and
        // moves bucketOn on, an empty bucket is passed over, and a bucket that still has
        // candidates keeps its turn until one is accepted or it runs dry. With several buckets the
        // loop ends when bucketOn comes back to lastBucketUsed, and with one bucket it ends when
        // that bucket is empty. With no buckets the target is at most 0 and the loop does not run.
        while (numberOfChosenDeepWaterCenters <= (numberOfDeepWaters - 1) && (bucketOn != lastBucketUsed || deepWaterBounds.Length == 1))
        {
            if (ShouldYieldReturn())
            {
                yield return 0;
            }
            if (availableDeepWaterCenters[bucketOn].Count > 0)
            {
                var randCenterIndex = random.Next(0, availableDeepWaterCenters[bucketOn].Count);
                var center = availableDeepWaterCenters[bucketOn][randCenterIndex];
                availableDeepWaterCenters[bucketOn].RemoveAt(randCenterIndex);

                // A region with any corner on the map border is discarded. It has already left its
                // bucket, so it is not drawn again.
                var noBorders = true;
                foreach (var corner in center.corners)
                {
                    if (corner.border)
                    {
                        noBorders = false;
                        break;
                    }
                }

                if (noBorders)
                {
                    chosenDeepWaterCenters.Add(center);
                    lastBucketUsed = bucketOn;
                    ++bucketOn;
                    bucketOn %= deepWaterBounds.Length;
                    ++numberOfChosenDeepWaterCenters;
                }
            }
            else if (deepWaterBounds.Length > 1)
            {
                if (lastBucketUsed == -1)
                {
                    lastBucketUsed = bucketOn;
                }
                ++bucketOn;
                bucketOn %= deepWaterBounds.Length;
            }
            else
            {
                break;
            }
        }

        UnityEngine.Debug.Log("IslandData");
        yield return 0;
        // 12 available cells at ratio 0.5 give 6 islands.
        int numberOfIslands = (int)((availableBounds.Count) * islandRatio);
        int[] islandSeeds = new int[numberOfIslands];
        int[] islandVariants = new int[numberOfIslands];
        // All island seeds are drawn before any variant, and CreateIslandMeshes then keeps drawing
        // from the same sequence.
        for (int i = 0; i < islandSeeds.Length; i++)
        {
            islandSeeds[i] = random.Next(1, Int32.MaxValue);
        }
        for (int i = 0; i < islandVariants.Length; i++)
        {
            islandVariants[i] = random.Next(1, Int32.MaxValue);
        }
        int numIslandsCreated = 0;
        // Working copy of the cells; CreateIslandMeshes removes each cell it uses, so no cell gets
        // two islands.
        var availableBoundsCopy = new List<Bounds>(availableBounds);
        islandBounds.Clear();

        UnityEngine.Debug.Log("CreateIslandMeshes");
        yield return 0;

        // Stops at the target or when the free cells run out.
        while (numIslandsCreated <= (numberOfIslands - 1) && availableBoundsCopy.Count > 0)
        {
            CreateIslandMeshes(random, ref availableBoundsCopy, numIslandsCreated, islandSeeds, islandVariants, ref meshGOs);
            ++numIslandsCreated;
            if (ShouldYieldReturn())
            {
                yield return 0;
            }
            if (progressCallback != null)
            {
                // The loop only runs when numberOfIslands is at least 1, so this division never
                // sees 0.
                float progress = Mathf.Lerp(0, 0.25f, (float)numIslandsCreated / numberOfIslands);
                progressCallback(progress);
            }
        }
        yield return 0;

        // In play mode each pass runs as a nested coroutine. Otherwise each pass is stepped by
        // hand with MoveNext, with one yield per step.
        if (Application.isPlaying)
        {
            UnityEngine.Debug.Log("AddIslandMeshes2Terrain");
            yield return 0;

            yield return StartCoroutine(AddIslandMeshes2Terrain(meshGOs, terrain, yAdd, sizeX, sizeZ, 0.25f, 0.5f, progressCallback));
            if (makeDeepWater)
            {
                UnityEngine.Debug.Log("AddDeepWater2Terrain");
                yield return 0;
                // yAdd + 2 is the height above the terrain's y at or below which ground inside a
                // chosen region is sunk; island hits carry at least yAdd.
                yield return StartCoroutine(AddDeepWater2Terrain(chosenDeepWaterCenters, terrain, sizeX, sizeZ, 0.5f, 0.75f, yAdd + 2, progressCallback));
                yield return 0;
            }
            if (addTrees)
            {
                UnityEngine.Debug.Log("AddTrees2Terrain");
                yield return 0;
                yield return StartCoroutine(AddTrees2Terrain(0.75f, 1f, clearTrees, progressCallback));
                yield return 0;
            }
        }
        else
        {
            var itter = AddIslandMeshes2Terrain(meshGOs, terrain, yAdd, sizeX, sizeZ, 0.25f, 0.5f, progressCallback);
            // The do-while yields before the first MoveNext, then once after each step until the
            // pass ends.
            do
            {
                yield return 0;
            } while (itter.MoveNext());
            if (makeDeepWater)
            {
                itter = AddDeepWater2Terrain(chosenDeepWaterCenters, terrain, sizeX, sizeZ, 0.5f, 0.75f, yAdd + 2, progressCallback);
                do
                {
                    yield return 0;
                } while (itter.MoveNext());
            }
            if (addTrees)
            {
                itter = AddTrees2Terrain(0.75f, 1f, clearTrees, progressCallback);
                do
                {
                    yield return 0;
                } while (itter.MoveNext());
            }
        }
        UnityEngine.Debug.Log("TextureTerrain");
        yield return 0;
        // Texturing is skipped without locationSettings, and otherwise uses its slope and height
        // stops.
        if (locationSettings != null)
        {
            yield return StartCoroutine(terrainToolkit.TextureTerrain(locationSettings.slopeStops, locationSettings.heightStops, null));
        }

        yield return 0;
        if (progressCallback != null)
        {
            progressCallback(1);
        }
        var endTime = DateTime.Now;
        var duration = (endTime - starTime);
        UnityEngine.Debug.Log("Terrain time taken " + duration);
        yield break;
    }

    /// <summary>
    /// Splits the map rectangle (0,0,0) to (sizeX,1,sizeZ) with BoundsSplitter.Split, using limits
    /// drawn from a fresh Random(seed), then drops every cell that intersects a safe area. The four
    /// lerped values take one pick from each range pair, the x..y and z..w of minSizeXRanges and
    /// then of minSizeZRanges. With null safeAreaBounds all cells are kept.
    /// </summary>
    public List<Bounds> FindAvailableBounds(Vector4 minSizeXRanges, Vector4 minSizeZRanges, Bounds[] safeAreaBounds)
    {
        System.Random random = new System.Random(seed);

        Bounds mapBounds = new Bounds();
        mapBounds.SetMinMax(Vector3.zero, new Vector3(sizeX, 1, sizeZ));
        var chosenMinX = new Vector4(Mathf.Lerp(minSizeXRanges.x, minSizeXRanges.y, (float)random.NextDouble()),
                                        Mathf.Lerp(minSizeXRanges.z, minSizeXRanges.w, (float)random.NextDouble()),
                                        Mathf.Lerp(minSizeZRanges.x, minSizeZRanges.y, (float)random.NextDouble()),
                                        Mathf.Lerp(minSizeZRanges.z, minSizeZRanges.w, (float)random.NextDouble()));
        var bounds = BoundsSplitter.Split(random, mapBounds, minSizeXRanges, minSizeZRanges, chosenMinX);
        for (int i = 0; i < bounds.Count; i++)
        {
            var foundSafeBounds = false;
            if (safeAreaBounds != null)
            {
                for (int j = 0; j < safeAreaBounds.Length; j++)
                {
                    if (safeAreaBounds[j].Intersects(bounds[i]))
                    {
                        foundSafeBounds = true;
                        break;
                    }
                }
            }
            if (foundSafeBounds)
            {
                // Removing the cell and stepping i back makes the loop visit the cell that moved
                // into slot i.
                bounds.RemoveAt(i);
                --i;
            }
        }
        return bounds;
    }

    /// <summary>
    /// Rasterises one mesh into the heightmap block starting at (startIndexX, startIndexZ),
    /// heightmapLengthX by heightmapLengthZ samples, with one downward ray per sample onto a
    /// temporary MeshCollider. Unlike the coroutine pass it also writes misses, as yAdd alone. For
    /// example, a terrain 600 high, a hit 90 above the mesh bottom and yAdd 150 give (90 + 150) /
    /// 600 = 0.4.
    /// </summary>
    public void AddIslandMesh2Terrain(Mesh mesh, int startIndexX, int startIndexZ, int heightmapLengthX, int heightmapLengthZ, float boundSizeX, float boundSizeZ)
    {
        // This builds a throwaway terrain object on the same TerrainData. Only its Flush is used,
        // and the object itself is destroyed afterwards.
        var terrainGO = Terrain.CreateTerrainGameObject(terrain.terrainData);
        var meshGO = new GameObject("IslandMesh");
        var meshFilter = meshGO.AddComponent<MeshFilter>();
        meshFilter.mesh = mesh;
        var collider = meshGO.AddComponent<MeshCollider>();
        Action destroyGO = () =>
        {
            if (Application.isPlaying)
            {
                GameObject.Destroy(meshFilter);
                GameObject.Destroy(collider);
                GameObject.Destroy(meshGO);
                GameObject.Destroy(terrainGO);
            }
            else
            {
                GameObject.DestroyImmediate(meshFilter);
                GameObject.DestroyImmediate(collider);
                GameObject.DestroyImmediate(meshGO);
                GameObject.DestroyImmediate(terrainGO);
            }
        };
        // newBounds keeps the collider's real extent as the base for heights. meshBounds is
        // resized around the same centre to the given x and z sizes and the terrain height, and
        // places the rays.
        Bounds newBounds = collider.bounds;
        Bounds meshBounds = collider.bounds;
        meshBounds.size = new Vector3(boundSizeX, terrain.terrainData.size.y, boundSizeZ);
        // Rays start one box height above the resized box's top, at its min x and z, and reach
        // three box heights down, to one box height below its bottom.
        Ray ray = new Ray(new Vector3(meshBounds.min.x, meshBounds.max.y + meshBounds.size.y, meshBounds.min.z), -Vector3.up);
        RaycastHit hit = new RaycastHit();

        float terrainHeightInverse = 1 / meshBounds.size.y;
        var rayOrigin = ray.origin;

        int maxHeight = startIndexZ + heightmapLengthZ;
        int maxLength = startIndexX + heightmapLengthX;
        // One step per sample across the resized box: 600 units over 150 samples moves the ray 4
        // units per column.
        var stepXZ = new Vector2(meshBounds.size.x / heightmapLengthX, meshBounds.size.z / heightmapLengthZ);
        for (int z = startIndexZ; z < maxHeight; z++)
        {
            for (int x = startIndexX; x < maxLength; x++)
            {
                float height = 0;
                if (collider.Raycast(ray, out hit, meshBounds.size.y * 3))
                {
                    height = (hit.point.y - newBounds.min.y) * terrainHeightInverse;
                    if (height < 0)
                    {
                        height = 0;
                    }
                }
                // A miss writes 0 plus yAdd, so every sample in the block is replaced.
                TerrainHeights[z, x] = height + (yAdd * terrainHeightInverse);
                rayOrigin.x += stepXZ[0];
                ray.origin = rayOrigin;
            }
            // After each row the ray returns to min x and moves one step in z.
            rayOrigin.z += stepXZ[1];
            rayOrigin.x = meshBounds.min.x;
            ray.origin = rayOrigin;
        }
        // The whole cached array is written, including any earlier changes made through
        // TerrainHeights.
        terrain.terrainData.SetHeights(0, 0, TerrainHeights);

        var generatedTerrain = terrainGO.GetComponent<Terrain>();
        generatedTerrain.Flush();
        destroyGO();
    }

    /// <summary>
    /// Tests the point, shifted from terrain-local to world, together with eight points 80 away
    /// along the axes and diagonals. It fails at the first of the nine that lies in a map corner
    /// zone or on terrain higher than -5 in world y. Heights come from heightData through
    /// GetTerrainPointFromXZ, and red or cyan debug lines mark the failing and passing samples for
    /// 240 seconds.
    /// </summary>
    private bool IsLicenseCenterPositionSafe(Vector3 possibleCenter)
    {
        var licenseCenter = possibleCenter + terrain.transform.position;
        Vector3[] directions = new Vector3[]
        {
            Vector3.zero
            ,new Vector3(80f,0f,0f)
            ,new Vector3(-80f,0f,0f)
            ,new Vector3(0f,0f,80f)
            ,new Vector3(0f,0f,-80f)
            ,new Vector3(-80f,0f,-80f)
            ,new Vector3(80f,0f,-80f)
            ,new Vector3(80f,0f,80f)
            ,new Vector3(-80f,0f,80f)
        };
        Ray ray = new Ray(licenseCenter, Vector3.down);
        for (int i = 0; i < directions.Length; i++)
        {
            var checkCorner = licenseCenter + directions[i];
            if (IsPositionCorner(checkCorner))
            {
                return false;
            }
            var point = GetTerrainPointFromXZ(checkCorner);
            if (point.y > -5f)
            {
                Debug.DrawLine(point, point + Vector3.left * 10f, Color.red, 240f);
                return false;
            }
            else
            {
                Debug.DrawLine(point, point + Vector3.left * 10f, Color.cyan, 240f);
            }
        }
        return true;
    }

    /// <summary>
    /// One sample of the licence centre search; position is local to the terrain, like the cells.
    /// Only a safe position (open water all around, see IsLicenseCenterPositionSafe) counts. Its
    /// sea floor height lowers minimumHeight. A floor within 5 of the terrain's base is the
    /// carved-out deep water: the licence becomes deep water and this position its centre, for
    /// good. Otherwise the position becomes the centre when its score, the cell area times the
    /// water depth, beats bestScore, so big cells and deep water win. The centre gets the
    /// licence mesh height centerY.
    /// </summary>
    private void CheckForDeepWaterAndSetLicenseCenter(Vector3 position, ref bool isDeepWater, float area, ref float bestScore,
        float centerY, ref float minimumHeight, ref Vector3 licenseCenter)
    {
        if (!IsLicenseCenterPositionSafe(position))
        {
            return;
        }
        var floor = GetTerrainPointFromXZ(position + terrain.transform.position);
        if (floor.y < minimumHeight)
        {
            minimumHeight = floor.y;
        }
        var center = new Vector3(position.x, centerY, position.z);
        if (floor.y < terrain.transform.position.y + 5f)
        {
            isDeepWater = true;
            bestScore = float.MaxValue;
            licenseCenter = center;
            return;
        }
        if (isDeepWater)
        {
            return;
        }
        // Safe positions lie at least 5 below the sea (y 0), so the depth is positive.
        float score = area * -floor.y;
        if (score > bestScore)
        {
            bestScore = score;
            licenseCenter = center;
        }
    }

    /// <summary>
    /// True when both |x| and |z| exceed 1400, in any of the four quadrants: (1500, y, -1500) is a
    /// corner and (1500, y, 0) is not. A match draws a red vertical line for 30 seconds.
    /// </summary>
    private static bool IsPositionCorner(Vector3 posToCheck)
    {
        int border = 1400;
        if ((posToCheck.x > border && posToCheck.z > border)
            || (posToCheck.x > border && posToCheck.z < -border)
            || (posToCheck.x < -border && posToCheck.z < -border)
            || (posToCheck.x < -border && posToCheck.z > border)
            )
        {
            Debug.DrawLine(posToCheck, posToCheck + Vector3.up * LicenseMapBorderWidth, Color.red, 30);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the input point with y replaced by the terrain height under it, read from heightData
    /// without interpolation. x and z are clamped to -2000..2000 and shifted by 2000, so -2000 maps
    /// to sample 0. Dividing by heightmapScale and truncating gives the sample, so x 0 at scale 4
    /// becomes column 500.
    /// </summary>
    private Vector3 GetTerrainPointFromXZ(Vector3 posToCheck)
    {
        var point = posToCheck;
        point.x = Mathf.Min(2000, Mathf.Max(-2000, point.x));
        point.z = Mathf.Min(2000, Mathf.Max(-2000, point.z));
        point += new Vector3(2000, 0, 2000);
        Vector3 scale = terrain.terrainData.heightmapScale;
        point.x /= scale.x;
        point.z /= scale.z;
        // heightData is indexed [row z, column x]; the 0..1 value is scaled by heightmapScale.y
        // and offset by the terrain's y.
        float normH = heightData[(int)point.z, (int)point.x];
        float height = normH * scale.y + terrain.transform.position.y;
        posToCheck.y = height;
        return posToCheck;
    }

    /// <summary>
    /// Draws a vertical debug line of the given height from each hit point, kept for 240 seconds.
    /// </summary>
    private void DrawAllRaycastHit(RaycastHit[] raycastHit, float height, Color color)
    {
        foreach (var hit in raycastHit)
        {
            Debug.DrawLine(hit.point, hit.point + new Vector3(0f, height, 0f), color, 240f);
        }
    }

    /// <summary>
    /// Returns candidate deep water regions. With a positive point count they are the centres of a
    /// Voronoi map over sizeX by sizeZ built with seed and variant, minus those whose point lies in
    /// a safe area. Otherwise the result is one hand-built centre at the middle of the map, with
    /// corners at the map's four corners and four border edges around it.
    /// </summary>
    System.Collections.Generic.List<Center> FindAvailablableCenters(int numberOfPoints, Bounds[] safeAreaBounds)
    {
        System.Collections.Generic.List<Center> availableCenters = new System.Collections.Generic.List<Center>();
        if (numberOfPoints > 0)
        {
            // voronoi map
            var newMap = new Map(sizeX, sizeZ);
            newMap.NewIsland(EIslandType.Perlin, EPointType.Relaxed, numberOfPoints, seed, variant,
                perlin2dFrequency, perlin2dNumberOfOctaves, perlin2dAmplitude);
            newMap.Go(0, 2);

            availableCenters.AddRange(newMap.centers);
            for (var i = 0; i < availableCenters.Count; i++)
            {
                var foundSafeBounds = false;
                if (safeAreaBounds != null)
                {
                    for (int j = 0; j < safeAreaBounds.Length; j++)
                    {
                        if (safeAreaBounds[j].Contains(new Vector3(availableCenters[i].point.P.x, 0, availableCenters[i].point.P.y)))
                        {
                            foundSafeBounds = true;
                            break;
                        }
                    }
                }
                if (foundSafeBounds)
                {
                    // Stepping i back after the removal keeps the next centre from being skipped.
                    availableCenters.RemoveAt(i);
                    --i;
                }
            }
        }
        else
        {
            var center = Center.Create();
            center.index = 0;
            center.point = new Point(sizeX * 0.5f, sizeZ * 0.5f);

            var corner1 = Corner.Create();
            corner1.index = center.corners.Count;
            center.corners.Add(corner1);
            corner1.point = new Point(0, 0);
            center.corners.Add(corner1);

            var corner2 = Corner.Create();
            corner2.index = center.corners.Count;
            center.corners.Add(corner2);
            corner2.point = new Point(sizeX, 0);
            center.corners.Add(corner2);

            var edge = new Edge();
            edge.v0 = corner1;
            edge.v1 = corner2;
            center.borders.Add(edge);



            var corner3 = Corner.Create();
            corner3.index = center.corners.Count;
            center.corners.Add(corner3);
            corner3.point = new Point(sizeX, sizeZ);
            center.corners.Add(corner3);

            var edge2 = new Edge();
            edge2.v0 = corner2;
            edge2.v1 = corner3;
            center.borders.Add(edge2);


            var corner4 = Corner.Create();
            corner4.index = center.corners.Count;
            center.corners.Add(corner4);
            corner4.point = new Point(0, sizeZ);
            center.corners.Add(corner4);

            var edge3 = new Edge();
            edge3.v0 = corner3;
            edge3.v1 = corner4;
            center.borders.Add(edge3);

            var edge4 = new Edge();
            edge4.v0 = corner4;
            edge4.v1 = corner1;
            center.borders.Add(edge4);
            availableCenters.Add(center);
        }
        return availableCenters;
    }

    /// <summary>
    /// Picks a random free cell and builds a Voronoi island the size of that cell from this
    /// island's seed and variant. It turns the island into a mesh with a random height scale and
    /// places it under the terrain with a MeshCollider. The cell is recorded in islandBounds and
    /// removed from the free list; map sizes are truncated to whole units.
    /// </summary>
    private void CreateIslandMeshes(System.Random random, ref List<Bounds> availableBounds, int islandIndex, int[] islandSeeds, int[] islandVariants, ref List<GameObject> meshGOs)
    {
        var boundIndex = random.Next(0, availableBounds.Count);
        var chosenBounds = availableBounds[boundIndex];

        islandBounds.Add(chosenBounds);

        var islandMap = new Map((int)chosenBounds.size.x, (int)chosenBounds.size.z);
        islandMap.NewIsland(EIslandType.Perlin, EPointType.Relaxed, numberOfPointsPerIsland, islandSeeds[islandIndex], islandVariants[islandIndex],
            perlin2dFrequency, perlin2dNumberOfOctaves, perlin2dAmplitude);
        islandMap.Go(0, 3);
        var islandMesh = MakeIslandMesh(Mathf.Lerp(minIslandHeight, maxIslandHeight, (float)random.NextDouble()), islandMap);
        var islandGo = new GameObject("Island" + islandIndex);
        var translationSnap = Vector3.zero;
        var scale = Vector3.one;
        // Snapping shifts the island by the gap between its mesh bounds and the named map edge.
        // The scale stretches the mesh to the cell, so a 300 wide cell over a 240 wide mesh gives
        // x scale 1.25. Without snapping the mesh keeps scale 1.
        if (islandSnapType != ESnapType.None)
        {
            switch (islandSnapType)
            {
                case ESnapType.Top:
                    translationSnap.z = sizeZ - islandMesh.bounds.max.z;
                    break;
                case ESnapType.Bottom:
                    translationSnap.z = -islandMesh.bounds.min.z;
                    break;
                case ESnapType.Left:
                    translationSnap.x = -islandMesh.bounds.min.x;
                    break;
                case ESnapType.Right:
                    translationSnap.x = sizeX - islandMesh.bounds.max.x;
                    break;
            }
            scale.x = chosenBounds.size.x / islandMesh.bounds.size.x;
            scale.z = chosenBounds.size.z / islandMesh.bounds.size.z;
        }
        // The position is the cell's min corner plus the snap offset, moved by this object's
        // position. Setting the parent afterwards keeps that world position.
        islandGo.transform.position = (chosenBounds.min + translationSnap) + base.transform.position;
        islandGo.transform.localScale = scale;
        islandGo.transform.parent = terrain.transform;
        islandGo.AddComponent<MeshFilter>().mesh = islandMesh;

        // AddIslandMeshes2Terrain raycasts against this collider to read the island's surface.
        islandGo.AddComponent<MeshCollider>();


        meshGOs.Add(islandGo);
        availableBounds.RemoveAt(boundIndex);
    }

    /// <summary>
    /// Fans each land region (centres not marked ocean) into one triangle per border edge, from the
    /// centre point to the edge's two corners, with heights of yScale times elevation. Edges
    /// missing a corner are skipped. A point seen before reuses its vertex, so neighbouring regions
    /// share corner vertices and keep the first height stored.
    /// </summary>
    static Mesh MakeIslandMesh(float yScale, Map map)
    {
        Mesh mesh = new Mesh();
        Dictionary<Point, int> pointsListIndex = new Dictionary<Point, int>();
        List<Vector3> vertices = new List<Vector3>();
        List<int> triangles = new List<int>();
        Dictionary<Point, Vector3> pointsDict = new Dictionary<Point, Vector3>();
        List<Point> trianglePoints = new List<Point>();
        foreach (Center center in map.centers)
        {
            if (center.ocean)
            {
                continue;
            }
            foreach (Edge edge in center.borders)
            {
                var corner0 = edge.v0;
                var corner1 = edge.v1;
                if (corner0 == null || corner1 == null)
                {
                    continue;
                }

                trianglePoints.Clear();
                pointsDict.Clear();
                var h = yScale * center.elevation;
                var h0 = yScale * corner0.elevation;
                var h1 = yScale * corner1.elevation;
                pointsDict[center.point] = new Vector3(center.point.P.x, h, center.point.P.y);
                pointsDict[corner0.point] = new Vector3(corner0.point.P.x, h0, corner0.point.P.y);
                pointsDict[corner1.point] = new Vector3(corner1.point.P.x, h1, corner1.point.P.y);

                trianglePoints.Add(center.point);
                trianglePoints.Add(corner0.point);
                trianglePoints.Add(corner1.point);

                var delaunayPolygon = new DelaunayPolygon(trianglePoints);
                // Triangles found counter-clockwise are reversed, so all triangles share one
                // winding and face the same way.
                if (delaunayPolygon.GetWinding() == Winding.CounterClockwise)
                {
                    trianglePoints.Reverse();
                }

                if (!pointsListIndex.ContainsKey(trianglePoints[0]))
                {
                    pointsListIndex.Add(trianglePoints[0], vertices.Count);
                    vertices.Add(pointsDict[trianglePoints[0]]);
                }
                if (!pointsListIndex.ContainsKey(trianglePoints[1]))
                {
                    pointsListIndex.Add(trianglePoints[1], vertices.Count);
                    vertices.Add(pointsDict[trianglePoints[1]]);
                }
                if (!pointsListIndex.ContainsKey(trianglePoints[2]))
                {
                    pointsListIndex.Add(trianglePoints[2], vertices.Count);
                    vertices.Add(pointsDict[trianglePoints[2]]);
                }

                triangles.Add(pointsListIndex[trianglePoints[0]]);
                triangles.Add(pointsListIndex[trianglePoints[1]]);
                triangles.Add(pointsListIndex[trianglePoints[2]]);
            }
        }

        mesh.vertices = vertices.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.Optimize();
        mesh.RecalculateNormals();
        return mesh;
    }

    /// <summary>
    /// Appends one triangle. It sets the winding as MakeIslandMesh does, adds points as vertices
    /// unless already indexed, and appends the three indices. trianglePoints may be reversed in
    /// place, and point2Vector3 must contain all three points.
    /// </summary>
    private static void AddTriangle(ref List<Point> trianglePoints, ref Dictionary<Point, int> point2VertexIndex, ref List<Vector3> vertices, ref Dictionary<Point, Vector3> point2Vector3, ref List<int> triangles)
    {
        var delaunayPolygon = new DelaunayPolygon(trianglePoints);
        if (delaunayPolygon.GetWinding() == Winding.CounterClockwise)
        {
            trianglePoints.Reverse();
        }
        Add2ListAndDictionary(ref point2VertexIndex, ref trianglePoints, ref vertices, ref point2Vector3);

        triangles.Add(point2VertexIndex[trianglePoints[0]]);
        triangles.Add(point2VertexIndex[trianglePoints[1]]);
        triangles.Add(point2VertexIndex[trianglePoints[2]]);
    }

    /// <summary>
    /// Each point without an index gets the next vertex index and its position from point2Vector3;
    /// a point already present keeps its first index and position.
    /// </summary>
    private static void Add2ListAndDictionary(
        ref Dictionary<Point, int> point2VertexIndex, ref List<Point> trianglePoints, ref List<Vector3> vertices, ref Dictionary<Point, Vector3> point2Vector3)
    {
        if (!point2VertexIndex.ContainsKey(trianglePoints[0]))
        {
            point2VertexIndex.Add(trianglePoints[0], vertices.Count);
            vertices.Add(point2Vector3[trianglePoints[0]]);
        }
        if (!point2VertexIndex.ContainsKey(trianglePoints[1]))
        {
            point2VertexIndex.Add(trianglePoints[1], vertices.Count);
            vertices.Add(point2Vector3[trianglePoints[1]]);
        }
        if (!point2VertexIndex.ContainsKey(trianglePoints[2]))
        {
            point2VertexIndex.Add(trianglePoints[2], vertices.Count);
            vertices.Add(point2Vector3[trianglePoints[2]]);
        }
    }

    /// <summary>
    /// Rasterises each island object into TerrainHeights with one ray per heightmap sample under
    /// its collider, then destroys the object and its mesh. A hit writes (height above the mesh
    /// bottom + yAdd) / terrain height, with the mesh part kept at or above 0, and a miss leaves
    /// the sample as it was. Later islands overwrite earlier ones where both hit, and the terrain
    /// data is written once at the end.
    /// </summary>
    private IEnumerator AddIslandMeshes2Terrain(List<GameObject> meshGameObjects, Terrain terrainObject, float yAdd, float boundSizeX, float boundSizeZ, float startProgress, float endProgress, Action<float> progressCallback)
    {
        TerrainData terrain = terrainObject.terrainData;
        for (int i = 0; i < meshGameObjects.Count; i++)
        {
            var meshGO = meshGameObjects[i];
            MeshCollider collider = meshGO.GetComponent<MeshCollider>();
            Bounds meshBounds = collider.bounds;
            Bounds bounds = collider.bounds;
            bounds.size = new Vector3(boundSizeX, terrain.size.y, boundSizeZ);
            Ray ray = new Ray(new Vector3(meshBounds.min.x, bounds.max.y + bounds.size.y, meshBounds.min.z), -Vector3.up);
            RaycastHit hit = new RaycastHit();

            float terrainHeightInverse = 1 / bounds.size.y;
            var rayOrigin = ray.origin;
            // The sample range comes from the mesh's world min and max, clamped onto the terrain.
            var terrainStartCoord = WorldPosition2TerrainCoordinates(terrainObject, meshBounds.min);
            var terrainEndCoord = WorldPosition2TerrainCoordinates(terrainObject, meshBounds.max);
            // Ensure order goes in from XZ and is cast to index type
            var startIndexZ = (int)terrainStartCoord.z;
            var startIndexX = (int)terrainStartCoord.x;
            var heightmapLengthZ = (int)(terrainEndCoord.z - terrainStartCoord.z);
            var heightmapLengthX = (int)(terrainEndCoord.x - terrainStartCoord.x);

            int maxHeight = startIndexZ + heightmapLengthZ;
            int maxLength = startIndexX + heightmapLengthX;
            // Rays move in world steps of mesh size over sample count, so the ray grid spans the
            // mesh while the index advances one sample at a time.
            var stepXZ = new Vector2(meshBounds.size.x / heightmapLengthX, meshBounds.size.z / heightmapLengthZ);
            var raycastCount = 0;
            for (int zCount = startIndexZ; zCount < maxHeight; zCount++)
            {
                for (int xCount = startIndexX; xCount < maxLength; xCount++)
                {
                    if (collider.Raycast(ray, out hit, bounds.size.y * 3))
                    {
                        float height = (hit.point.y - meshBounds.min.y) * terrainHeightInverse;
                        if (height < 0)
                        {
                            height = 0;
                        }
                        TerrainHeights[zCount, xCount] = height + (yAdd * terrainHeightInverse);
                    }
                    rayOrigin.x += stepXZ[0];
                    ray.origin = rayOrigin;
                    ++raycastCount;
                    if (ShouldYieldReturn())
                    {
                        yield return 0;
                    }
                }
                rayOrigin.z += stepXZ[1];
                rayOrigin.x = meshBounds.min.x;
                ray.origin = rayOrigin;
            }

            // Application.isEditor is also true while playing in the editor, so there the object
            // and its mesh are destroyed at once.
            if (Application.isEditor)
            {
                DestroyImmediate(meshGO.GetComponent<MeshFilter>().sharedMesh);
                DestroyImmediate(meshGO);
            }
            else
            {
                Destroy(meshGO.GetComponent<MeshFilter>().sharedMesh);
                Destroy(meshGO);
            }
            if (ShouldYieldReturn())
            {
                yield return 0;
            }
            if (progressCallback != null)
            {
                // Island 3 of 4 reports lerp(0.25, 0.5, 0.75) = 0.4375.
                float progress = Mathf.Lerp(startProgress, endProgress, (float)(i + 1) / meshGameObjects.Count);
                progressCallback(progress);
            }
        }
        terrain.SetHeights(0, 0, TerrainHeights);
        var generatedTerrain = terrainObject.GetComponent<Terrain>();
        generatedTerrain.Flush();
    }

    /// <summary>
    /// Sinks each chosen region to the terrain base. The region is rebuilt as triangles in world x
    /// and z, and a ray grid stepped over its bounds finds the heightmap samples inside it. Where
    /// the terrain collider is hit at or below yThreshold above the terrain's y, low samples in a 3
    /// by 3 block are set to 0; sunk samples near raised ground are then lifted toward it.
    /// </summary>
    private IEnumerator AddDeepWater2Terrain(List<Center> chosenDeepWaterCenters, Terrain terrainObject, float boundSizeX, float boundSizeZ, float startProgress, float endProgress, float yThreshold, Action<float> progressCallback)
    {
        TerrainData terrainData = terrainObject.terrainData;
        for (int ii = 0; ii < chosenDeepWaterCenters.Count; ++ii)
        {
            var center = chosenDeepWaterCenters[ii];

            var triangles = new List<Triangle>();

            // add voronoi triangles
            for (int i = 0; i < center.borders.Count; ++i)
            {
                var edge = center.borders[i];
                var corner0 = edge.v0;
                var corner1 = edge.v1;
                if (corner0 == null || corner1 == null)
                {
                    continue;
                }

                var triangle = new Triangle();
                // Points are moved by this object's x and z, the same offset the island objects
                // get.
                triangle.p0 = new Point(center.point.P.x + base.transform.position.x, center.point.P.y + base.transform.position.z);
                triangle.p1 = new Point(corner0.point.P.x + base.transform.position.x, corner0.point.P.y + base.transform.position.z);
                triangle.p2 = new Point(corner1.point.P.x + base.transform.position.x, corner1.point.P.y + base.transform.position.z);

                triangles.Add(triangle);
            }
            if (ShouldYieldReturn())
            {
                yield return 0;
            }

            var borderCorners = new List<Corner>();
            // add border triangles
            foreach (var corner in center.corners)
            {
                if (corner.border)
                {
                    borderCorners.Add(corner);
                }
            }

            // Border corners are paired in list order, 0 with 1 and 2 with 3, and each pair forms
            // a triangle with the centre; an odd last corner is left out.
            for (int i = 0; i < borderCorners.Count - 1; i += 2)
            {

                var triangle = new Triangle();
                triangle.p0 = new Point(center.point.P.x + base.transform.position.x, center.point.P.y + base.transform.position.z);
                triangle.p1 = new Point(borderCorners[i].point.P.x + base.transform.position.x, borderCorners[i].point.P.y + base.transform.position.z);
                triangle.p2 = new Point(borderCorners[i + 1].point.P.x + base.transform.position.x, borderCorners[i + 1].point.P.y + base.transform.position.z);

                triangles.Add(triangle);
            }
            var triangleSet = new TriangleSet(triangles);

            // Raycasts hit the terrain collider, which reflects the heights written by the island
            // pass, not the changes this pass makes before its final SetHeights.
            TerrainCollider collider = terrainObject.GetComponent<TerrainCollider>();
            Bounds meshBounds = triangleSet.Bounds;
            Bounds bounds = meshBounds;
            bounds.size = new Vector3(boundSizeX, terrainData.size.y, boundSizeZ);
            Ray ray = new Ray(new Vector3(meshBounds.min.x, bounds.max.y + bounds.size.y, meshBounds.min.z), -Vector3.up);
            RaycastHit hit = new RaycastHit();

            var rayOrigin = ray.origin;
            float terrainHeightInverse = 1 / bounds.size.y;
            var terrainStartCoord = WorldPosition2TerrainCoordinates(terrainObject, meshBounds.min);
            var terrainEndCoord = WorldPosition2TerrainCoordinates(terrainObject, meshBounds.max);
            // Ensure order goes in from XZ and is cast to index type
            var startIndexZ = (int)terrainStartCoord.z;
            var startIndexX = (int)terrainStartCoord.x;
            var heightmapLengthZ = (int)(terrainEndCoord.z - terrainStartCoord.z);
            var heightmapLengthX = (int)(terrainEndCoord.x - terrainStartCoord.x);

            int maxHeight = startIndexZ + heightmapLengthZ;
            int maxLength = startIndexX + heightmapLengthX;
            var stepXZ = new Vector2(meshBounds.size.x / heightmapLengthX, meshBounds.size.z / heightmapLengthZ);

            var deepWaterPoints = new System.Collections.Generic.HashSet<Point>();
            // set the pixels in the terrain to 0 where under the water marker
            int raycastCount = 0;
            for (int zCount = startIndexZ; zCount < maxHeight; zCount++)
            {
                for (int xCount = startIndexX; xCount < maxLength; xCount++)
                {
                    // Only ray positions inside the region's triangles are tested.
                    if (triangleSet.IsInside(new Point(rayOrigin.x, rayOrigin.z)))
                    {
                        if (collider.Raycast(ray, out hit, bounds.size.y * 3))
                        {
                            if (hit.point.y <= yThreshold + terrainObject.transform.position.y)
                            {
                                //skirt the edges a little if they would overlap a pixel so it looks good and is not a harsh cliff
                                for (int z = -1; z <= 1; z++)
                                {
                                    for (int x = -1; x <= 1; x++)
                                    {
                                        int newX = Mathf.Clamp(xCount + x, 0, terrainData.heightmapWidth - 1);
                                        int newZ = Mathf.Clamp(zCount + z, 0, terrainData.heightmapHeight - 1);
                                        // yThreshold * terrainHeightInverse is the threshold in
                                        // 0..1: 152 over a 600 high terrain is about 0.253, so
                                        // samples at the 0.25 island base are sunk and higher ones
                                        // are kept.
                                        if (TerrainHeights[newZ, newX] <= yThreshold * terrainHeightInverse)
                                        {
                                            TerrainHeights[newZ, newX] = 0f;
                                            // Stored as (z, x): P.x holds the row and P.y the
                                            // column, and the smoothing below unpacks them the
                                            // same way.
                                            var deepWaterPoint = new Point(newZ, newX);
                                            deepWaterPoints.Add(deepWaterPoint);
                                        }
                                        if (ShouldYieldReturn())
                                        {
                                            yield return 0;
                                        }
                                    }
                                }
                            }
                        }
                        ++raycastCount;
                        if (ShouldYieldReturn())
                        {
                            yield return 0;
                        }
                    }
                    rayOrigin.x += stepXZ[0];
                    ray.origin = rayOrigin;
                }
                rayOrigin.z += stepXZ[1];
                rayOrigin.x = meshBounds.min.x;
                ray.origin = rayOrigin;
            }
            if (ShouldYieldReturn())
            {
                yield return 0;
            }

            // AddAwayEdgePixels
            var coord2NewHeight = new Dictionary<Point, float>();
            // Number of samples covering 50 world units, taking terrain width over
            // TerrainHeights.GetLength(0): 4000 wide with 1025 gives ceil(50 / 3.9) = 13.
            var indexRadius = Mathf.CeilToInt(50f / (terrainData.size.x / TerrainHeights.GetLength(0)));
            foreach (var deepWaterPoint in deepWaterPoints)
            {
                int z = (int)deepWaterPoint.P.x;
                int x = (int)deepWaterPoint.P.y;
                var worldPos = TerrainCoordinates2WorldPosition(terrainObject, terrainData, TerrainHeights, x, z);
                bool foundNonDeepWater = false;
                float shortestDistance = float.MaxValue;
                float shortestDistanceHeight = 0f;
                // Finds the nearest sample above 0 within indexRadius of the sunk sample. Distance
                // is measured between TerrainCoordinates2WorldPosition results, whose y is the raw
                // 0..1 height.
                for (int zz = -indexRadius; zz <= indexRadius; zz++)
                {
                    for (int xx = -indexRadius; xx <= indexRadius; xx++)
                    {
                        int newX = Mathf.Clamp(x + xx, 0, terrainData.heightmapWidth - 1);
                        int newZ = Mathf.Clamp(z + zz, 0, terrainData.heightmapHeight - 1);
                        if (TerrainHeights[newZ, newX] > 0)
                        {
                            foundNonDeepWater = true;
                            var otherWorldPos = TerrainCoordinates2WorldPosition(terrainObject, terrainData, TerrainHeights, newX, newZ);
                            var diff = otherWorldPos - worldPos;
                            var distance = diff.magnitude;
                            if (distance < shortestDistance)
                            {
                                shortestDistance = distance;
                                shortestDistanceHeight = (TerrainHeights[newZ, newX]);
                            }
                        }
                        if (ShouldYieldReturn())
                        {
                            yield return 0;
                        }
                    };
                }
                // The new height fades from the nearest raised sample's height at distance 0 to 0
                // at 50 units: a nearest height of 0.25 at 25 units gives 0.125. A sunk sample
                // with nothing raised in range stays 0.
                if (foundNonDeepWater)
                {
                    // Skirt the edge of deep water by 50 metres in distance, it could be less by decreasing the 50f here
                    coord2NewHeight.Add(new Point(z, x), Mathf.Lerp(shortestDistanceHeight, 0f, Mathf.InverseLerp(0f, 50f, shortestDistance)));
                }
            }
            // New heights are applied only after all searches, so a lifted sample is not mistaken
            // for raised ground by a later search in the same region.
            foreach (var pair in coord2NewHeight)
            {
                try
                {
                    TerrainHeights[(int)pair.Key.P.x, (int)pair.Key.P.y] = pair.Value;
                }
                catch (System.Exception)
                {
                    // Logs the array size and the key, then rethrows the same exception.
                    Debug.LogError("this.TerrainHeights.GetLength(0)=" + TerrainHeights.GetLength(0) + ", pair.Key.P=" + pair.Key.P);
                    throw;
                }

            }
            if (ShouldYieldReturn())
            {
                yield return 0;
            }
            if (progressCallback != null)
            {
                float progress = Mathf.Lerp(startProgress, endProgress, (float)(ii + 1) / chosenDeepWaterCenters.Count);
                progressCallback(progress);
            }
        };
        yield return 0;
        terrainData.SetHeights(0, 0, TerrainHeights);
        var generatedTerrain = terrainObject.GetComponent<Terrain>();
        generatedTerrain.Flush();
    }

    /// <summary>
    /// Scatters trees over each island cell with a fresh Random(seed). A random x and z inside the
    /// cell, moved by this object's position, is looked up in TerrainHeights, and a tree is added
    /// where the height reaches the floor height. Nothing is placed without tree prototypes. With
    /// yAdd 150 and a floor of 160, an island surface needs to be at least 10 above its mesh
    /// bottom.
    /// </summary>
    private IEnumerator AddTrees2Terrain(float startProgress, float endProgress, bool clearTrees, Action<float> progressCallback)
    {
        System.Random random = new System.Random(seed);
        TerrainData terrain = this.terrain.terrainData;
        float normalisedTreeFloorHeight = treeTerrainFloorHeight / terrain.size.y;

        if (clearTrees)
        {
            // Clearing empties the terrain's trees first; without it, new trees join the existing
            // ones.
            terrain.treeInstances = new TreeInstance[0];
        }

        var count = 0;
        var totalCount = 0;
        if (terrain.treePrototypes.Length > 0)
        {
            for (int i = 0; i < islandBounds.Count; ++i)
            {
                var bounds = islandBounds[i];
                bounds.center = bounds.center + base.transform.position;

                var numberOfTreesToCreate = Mathf.RoundToInt(bounds.size.x * bounds.size.z * treePerSquareMeter);
                for (int j = 0; j < numberOfTreesToCreate; ++j)
                {
                    var x = Mathf.Lerp(bounds.min.x, bounds.max.x, (float)random.NextDouble());
                    var z = Mathf.Lerp(bounds.min.z, bounds.max.z, (float)random.NextDouble());

                    Vector3 terrainCoord = WorldPosition2TerrainCoordinates(this.terrain, new Vector3(x, 0f, z));

                    // Indices are clamped so positions on the far edge stay inside the array.
                    var indexX = (int)Mathf.Clamp(terrainCoord.x, 0, TerrainHeights.GetLength(0) - 1);
                    var indexZ = (int)Mathf.Clamp(terrainCoord.z, 0, TerrainHeights.GetLength(0) - 1);
                    if (TerrainHeights[indexZ, indexX] >= normalisedTreeFloorHeight)
                    {
                        TreeInstance instance = new TreeInstance();

                        float normalizedTreeX = (x - this.terrain.transform.position.x) / terrain.size.x;
                        float normalizedTreeZ = (z - this.terrain.transform.position.z) / terrain.size.z;

                        // Positions are normalised 0..1 across the terrain, and every tree is
                        // given y 0.5.
                        instance.position = new Vector3(normalizedTreeX, 0.5f, normalizedTreeZ);
                        instance.color = Color.white;
                        instance.lightmapColor = Color.white;
                        // Prototype and scales are drawn only for placed trees, so the random
                        // sequence after a rejected spot depends on the terrain.
                        instance.prototypeIndex = random.Next(0, terrain.treePrototypes.Length);
                        instance.widthScale = 1f + Mathf.Lerp(-treeVariation, treeVariation, (float)random.NextDouble());
                        instance.heightScale = 1f + Mathf.Lerp(-treeVariation, treeVariation, (float)random.NextDouble());

                        this.terrain.AddTreeInstance(instance);
                        ++count;
                    }
                    if (ShouldYieldReturn())
                    {
                        yield return 0;
                    }
                    ++totalCount;
                }
                if (progressCallback != null)
                {
                    // Reports before counting the current island, so the last one stays just below
                    // endProgress; the caller reports 1 at the end.
                    float progress = Mathf.Lerp(startProgress, endProgress, (float)i / islandBounds.Count);
                    progressCallback(progress);
                }
            }
        }
    }

    /// <summary>
    /// Real time after which the next ShouldYieldReturn returns true; shared by all the passes of
    /// this component.
    /// </summary>
    private float updateTime = 0;

    /// <summary>
    /// Throttles the coroutines by returning true at most once per 0.6 seconds of real time, so
    /// work runs in chunks of about that length between yields. A call at t = 10.0 returns true and
    /// moves the next to 10.6; calls before then return false.
    /// </summary>
    private bool ShouldYieldReturn()
    {
        if (Time.realtimeSinceStartup > updateTime)
        {
            updateTime = Time.realtimeSinceStartup + 0.6f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Safe areas in yellow, drawn relative to this object.
    /// </summary>
    private void RenderSafePositions()
    {
        foreach (var bound in safeAreaBounds)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(bound.center + base.transform.position, bound.size);
        }
    }

    /// <summary>
    /// Deep water buckets in red, drawn relative to this object.
    /// </summary>
    private void RenderDeepWaterAreas()
    {
        foreach (var bound in deepWaterBounds)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(bound.center + base.transform.position, bound.size);
        }
    }

    private void RenderIslandBounds()
    {
        if (islandBounds != null)
        {

            foreach (var bound in islandBounds)
            {
                Gizmos.color = Color.cyan;
                Gizmos.DrawWireCube(bound.center + base.transform.position, bound.size);
            }
        }
    }

    /// <summary>
    /// Draws a flat translucent grey box over the map. If no centres exist yet, it shows the map's
    /// raw points as spheres; otherwise it shows each region's border lines and centre sphere,
    /// raised by elevation times 100.
    /// </summary>
    void RenderDebugPolygons()
    {
        if (Map == null)
        {
            return;
        }

        // ocean
        Gizmos.color = new Color32(221, 221, 221, 64);
        Gizmos.DrawCube(new Vector3(sizeX * 0.5f, 0f, sizeZ * 0.5f) + base.transform.position, new Vector3(sizeX, 0.01f, sizeZ));

        if (this.Map.centers.Count == 0)
        {
            foreach (Point p in this.Map.points)
            {
                Gizmos.color = Color.black;
                Gizmos.DrawSphere(new Vector3(p.P.x, 0f, p.P.y) + base.transform.position, 1.3f);
            }
        }
        else
        {
            foreach (Center c in this.Map.centers)
            {
                foreach (Edge adj in c.borders)
                {
                    if (adj.v0 != null && adj.v1 != null)
                    {
                        Gizmos.color = Color.black;
                        // normal outline
                        Gizmos.DrawLine(new Vector3(adj.v0.point.P.x, adj.v0.elevation * 100f, adj.v0.point.P.y) + base.transform.position, new Vector3(adj.v1.point.P.x, adj.v1.elevation * 100f, adj.v1.point.P.y) + base.transform.position);
                    }
                }
                Gizmos.color = Color.black;

                Gizmos.DrawSphere(new Vector3(c.point.P.x, c.elevation * 100f, c.point.P.y) + base.transform.position, 1.3f);
            }
        }

    }



    /// <summary>
    /// Converts a world point to heightmap indices in x and z. It clamps the point onto the
    /// terrain, takes its fraction across each side and scales that to 0..resolution-1, truncated.
    /// With the terrain at x -2000, 4000 wide with 1025 samples, x 0 gives 0.5 and column 512; y
    /// stays 0.
    /// </summary>
    private static Vector3 WorldPosition2TerrainCoordinates(Terrain terrain, Vector3 wordCor)
    {
        Vector3 vec = new Vector3();

        Vector3 cPos = terrain.transform.position;
        TerrainData tData = terrain.terrainData;

        float xP = Mathf.InverseLerp(cPos.x, cPos.x + tData.size.x, Mathf.Clamp(wordCor.x, cPos.x, cPos.x + tData.size.x));
        float zP = Mathf.InverseLerp(cPos.z, cPos.z + tData.size.z, Mathf.Clamp(wordCor.z, cPos.z, cPos.z + tData.size.z));
        vec.x = (int)Mathf.Lerp(0f, tData.heightmapWidth - 1, xP);
        vec.z = (int)Mathf.Lerp(0f, tData.heightmapHeight - 1, zP);
        return vec;
    }

    /// <summary>
    /// Inverse of the above for one sample. It clamps the indices, maps them back to world x and z
    /// across the terrain, and puts the raw 0..1 height in y rather than a world height.
    /// </summary>
    private static Vector3 TerrainCoordinates2WorldPosition(Terrain terrain, TerrainData terrainData, float[,] heights, int x, int z)
    {
        Vector3 worldPos = new Vector3();


        var xx1 = Mathf.Clamp(x, 0, heights.GetLength(0) - 1);
        var zz1 = Mathf.Clamp(z, 0, heights.GetLength(0) - 1);

        worldPos.y = heights[zz1, xx1];

        float xP = Mathf.InverseLerp(0f, terrainData.heightmapWidth - 1, xx1);
        float zP = Mathf.InverseLerp(0f, terrainData.heightmapHeight - 1, zz1);

        Vector3 cPos = terrain.transform.position;
        worldPos.x = Mathf.Lerp(cPos.x, cPos.x + terrainData.size.x, xP);
        worldPos.z = Mathf.Lerp(cPos.z, cPos.z + terrainData.size.z, zP);


        return worldPos;
    }

    /// <summary>
    /// Delegates to the Map property, which creates an empty map if none is set.
    /// </summary>
    public override string ToString()
    {
        return Map.ToString();
    }
}
