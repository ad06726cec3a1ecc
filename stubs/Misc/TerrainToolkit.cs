// Stand-in for the Terrain Toolkit asset's texturing: TextureTerrain computes the splat map of the
// terrain from its heights and slopes (layer 0 = cliff texture on slopes between the blend angles, the
// other layers blended by height between consecutive pairs of heightBlendPoints) and writes it with
// TerrainData.SetAlphamaps.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TerrainToolkit : MonoBehaviour
{
    public float slopeBlendMinAngle = 60f;
    public float slopeBlendMaxAngle = 75f;
    /// <summary>Normalised heights (0..1): each pair (start, end) blends one height texture into the next.</summary>
    public List<float> heightBlendPoints = new List<float>();

    public Terrain Terrain
    {
        get
        {
            Terrain t = GetComponent<Terrain>();
            return t != null ? t : Terrain.activeTerrain;
        }
    }

    /// <summary>Textures the terrain over several frames; null textures keep the terrain's splat prototypes.</summary>
    public IEnumerator TextureTerrain(float[] slopeStops, float[] heightStops, Texture2D[] textures)
    {
        Terrain terrain = Terrain;
        if (terrain == null || terrain.terrainData == null)
        {
            Debug.LogError("TerrainToolkit: no terrain to texture");
            yield break;
        }
        TerrainData data = terrain.terrainData;
        if (slopeStops != null && slopeStops.Length >= 2)
        {
            slopeBlendMinAngle = slopeStops[0];
            slopeBlendMaxAngle = slopeStops[1];
        }
        if (heightStops != null)
        {
            heightBlendPoints = new List<float>(heightStops);
        }
        if (textures != null)
        {
            var prototypes = new SplatPrototype[textures.Length];
            for (int i = 0; i < textures.Length; i++)
            {
                prototypes[i] = new SplatPrototype();
                prototypes[i].texture = textures[i];
            }
            data.splatPrototypes = prototypes;
        }
        int layers = data.splatPrototypes != null ? data.splatPrototypes.Length : 0;
        if (layers == 0)
        {
            yield break;
        }

        int hw = data.heightmapWidth;
        int hh = data.heightmapHeight;
        float[,] heights = data.GetHeights(0, 0, hw, hh);
        Vector3 size = data.size;
        int aw = data.alphamapWidth;
        int ah = data.alphamapHeight;
        var map = new float[ah, aw, layers];
        var heightWeights = new float[Mathf.Max(1, layers - 1)];
        // One heightmap sample step, in world units, for the slope estimate.
        float stepX = size.x / Mathf.Max(1, hw - 1);
        float stepZ = size.z / Mathf.Max(1, hh - 1);

        for (int y = 0; y < ah; y++)
        {
            float v = ah > 1 ? y / (float)(ah - 1) : 0f;
            for (int x = 0; x < aw; x++)
            {
                float u = aw > 1 ? x / (float)(aw - 1) : 0f;
                float h = Sample(heights, hw, hh, u, v);
                float du = 1f / Mathf.Max(1, hw - 1);
                float dv = 1f / Mathf.Max(1, hh - 1);
                float dhdx = (Sample(heights, hw, hh, u + du, v) - Sample(heights, hw, hh, u - du, v)) * size.y / (2f * stepX);
                float dhdz = (Sample(heights, hw, hh, u, v + dv) - Sample(heights, hw, hh, u, v - dv)) * size.y / (2f * stepZ);
                float angle = Mathf.Atan(Mathf.Sqrt(dhdx * dhdx + dhdz * dhdz)) * Mathf.Rad2Deg;

                if (layers == 1)
                {
                    map[y, x, 0] = 1f;
                    continue;
                }
                float cliff = slopeBlendMaxAngle > slopeBlendMinAngle
                    ? Mathf.Clamp01((angle - slopeBlendMinAngle) / (slopeBlendMaxAngle - slopeBlendMinAngle))
                    : (angle >= slopeBlendMinAngle ? 1f : 0f);
                HeightWeights(h, heightWeights);
                map[y, x, 0] = cliff;
                for (int i = 0; i < heightWeights.Length; i++)
                {
                    map[y, x, i + 1] = (1f - cliff) * heightWeights[i];
                }
            }
            if (y % 64 == 63)
            {
                yield return null;
            }
        }
        data.SetAlphamaps(0, 0, map);
    }

    /// <summary>Weights of the height textures at normalised height h (they sum to 1).</summary>
    private void HeightWeights(float h, float[] w)
    {
        for (int i = 0; i < w.Length; i++)
        {
            w[i] = 0f;
        }
        for (int i = 0; i < w.Length - 1; i++)
        {
            float a = Point(2 * i);
            float b = Point(2 * i + 1);
            if (h < a)
            {
                w[i] = 1f;
                return;
            }
            if (h < b)
            {
                float t = (h - a) / (b - a);
                w[i] = 1f - t;
                w[i + 1] = t;
                return;
            }
        }
        w[w.Length - 1] = 1f;
    }

    private float Point(int k)
    {
        return k < heightBlendPoints.Count ? heightBlendPoints[k] : 1f;
    }

    private static float Sample(float[,] heights, int w, int h, float u, float v)
    {
        float fx = Mathf.Clamp01(u) * (w - 1);
        float fz = Mathf.Clamp01(v) * (h - 1);
        int x0 = (int)fx;
        int z0 = (int)fz;
        int x1 = Mathf.Min(x0 + 1, w - 1);
        int z1 = Mathf.Min(z0 + 1, h - 1);
        float a = Mathf.Lerp(heights[z0, x0], heights[z0, x1], fx - x0);
        float b = Mathf.Lerp(heights[z1, x0], heights[z1, x1], fx - x0);
        return Mathf.Lerp(a, b, fz - z0);
    }
}
