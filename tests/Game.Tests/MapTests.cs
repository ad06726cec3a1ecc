using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The match map's generation with the values MapGenerator and the MainGame scene use:
/// the island rectangles, the island from the room's seed, and the licence centres.
/// </summary>
public class MapTests
{
    // An island as MapGenerator.CreateIslandMeshes makes it (its defaults, one 500 x 500 rectangle).
    private static Map Island(int seed, int last)
    {
        Map map = new Map(500, 500);
        map.NewIsland(EIslandType.Perlin, EPointType.Relaxed, 200, seed, 7, 64, 8, 1f);
        map.Go(0, last);
        return map;
    }

    // FindAvailableBounds with the scene's many-small-islands limits (host/Scenes.Game.cs).
    [Fact]
    public void IslandRectanglesTileTheMapWithinTheirSizeLimits()
    {
        World.Fresh();
        MapGenerator generator = new GameObject("Map").AddComponent<MapGenerator>();
        generator.sizeX = generator.sizeZ = 4000;
        generator.seed = 4242;
        Vector4 ranges = new Vector4(150f, 200f, 375f, 500f);
        List<Bounds> pieces = generator.FindAvailableBounds(ranges, ranges, null);

        float area = 0f;
        foreach (Bounds b in pieces)
        {
            area += b.size.x * b.size.z;
            Assert.True(b.min.x >= 0f && b.min.z >= 0f && b.max.x <= 4000f && b.max.z <= 4000f, b.ToString());
            Assert.InRange(b.size.x, 150f - 0.01f, 500f + 0.01f);
            Assert.InRange(b.size.z, 150f - 0.01f, 500f + 0.01f);
        }
        for (int i = 0; i < pieces.Count; i++)
        {
            for (int j = i + 1; j < pieces.Count; j++)
            {
                float dx = Mathf.Min(pieces[i].max.x, pieces[j].max.x) - Mathf.Max(pieces[i].min.x, pieces[j].min.x);
                float dz = Mathf.Min(pieces[i].max.z, pieces[j].max.z) - Mathf.Max(pieces[i].min.z, pieces[j].min.z);
                Assert.False(dx > 0.01f && dz > 0.01f, pieces[i] + " overlaps " + pieces[j]);
            }
        }
        Assert.Equal(4000f * 4000f, area, 16000f * 0.001f);
    }

    // Every player builds the map from the room's seed: the same seed gives the same island
    // (Perlin shape included), another seed another island.
    [Fact]
    public void TheSameSeedGivesTheSameIsland()
    {
        string Shape(Map m) => string.Concat(m.centers.Select(p => p.point.P + ":" + p.elevation + ";"));
        Map a = Island(11, 3);
        Map b = Island(11, 3);
        Map c = Island(12, 3);
        Assert.Equal(Shape(a), Shape(b));
        Assert.NotEqual(string.Concat(a.centers.Select(p => p.water ? 'w' : 'l')), string.Concat(c.centers.Select(p => p.water ? 'w' : 'l')));
    }

    // CreateLicenseMapMeshes on the scene's terrain: the left half of the sea is carved out to the
    // terrain's base (deep water). A licence there is deep water with its centre there; one
    // elsewhere takes its centre in its biggest cell (score = area x depth, the depth being even).
    [Fact]
    public void DeepWaterMarksTheLicenceAndOtherwiseTheBiggestCellHoldsTheCentre()
    {
        World.Fresh();
        Terrain terrain = new GameObject("Terrain").AddComponent<Terrain>();
        terrain.terrainData = new TerrainData();
        terrain.terrainData.heightmapResolution = 513;
        terrain.terrainData.size = new Vector3(4000f, 600f, 4000f);
        terrain.transform.position = new Vector3(-2000f, -140f, -2000f);
        float[,] heights = new float[513, 513];
        for (int z = 0; z < 513; z++)
        {
            for (int x = 0; x < 513; x++)
            {
                heights[z, x] = x < 256 ? 0f : 130f / 600f;
            }
        }
        terrain.terrainData.SetHeights(0, 0, heights);
        MapGenerator generator = new GameObject("Map").AddComponent<MapGenerator>();
        generator.terrain = terrain;
        generator.seed = 77;

        int deep = 0;
        int shallow = 0;
        foreach (LicenseMeshesAndCenter licence in generator.CreateLicenseMapMeshes(4000, 4000))
        {
            List<Bounds> cells = licence.licenseBounds;
            Vector3 c = licence.center;
            Assert.Contains(cells, b => c.x >= b.min.x && c.x <= b.max.x && c.z >= b.min.z && c.z <= b.max.z);
            if (cells.All(b => b.max.x <= 2000f))
            {
                deep++;
                Assert.True(licence.deepWater);
                Assert.True(c.x < 2000f);
            }
            else if (cells.All(b => b.min.x >= 2000f && b.min.z >= 600f && b.max.z <= 3400f))
            {
                shallow++;
                Assert.False(licence.deepWater);
                Bounds biggest = cells.OrderByDescending(b => b.size.x * b.size.z).First();
                Assert.True(biggest.Contains(new Vector3(c.x, biggest.center.y, c.z)), c + " not in " + biggest);
            }
        }
        Assert.True(deep > 0 && shallow > 0, deep + " deep, " + shallow + " shallow");
    }
}
