using System;
using UnityEngine;

/// <summary>
/// Seeded 2D gradient (Perlin) noise. The seed shuffles the lattice permutation and picks the
/// gradient directions, so the same seed always gives the same field.
/// </summary>
public class PerlinNoise
{
    private const int LatticeSize = 256;

    private readonly int[] permutation = new int[LatticeSize * 2];
    private readonly float[] gradientX = new float[LatticeSize];
    private readonly float[] gradientY = new float[LatticeSize];
    // Each octave samples the field at its own offset, so octaves don't line up and integer
    // inputs don't all fall on lattice points (where gradient noise is always 0).
    private readonly float[] octaveOffsetX = new float[32];
    private readonly float[] octaveOffsetY = new float[32];

    public PerlinNoise(int seed)
    {
        var random = new System.Random(seed);
        int[] p = new int[LatticeSize];
        for (int i = 0; i < LatticeSize; i++)
        {
            p[i] = i;
        }
        for (int i = LatticeSize - 1; i > 0; i--)
        {
            int j = random.Next(0, i + 1);
            int swap = p[i];
            p[i] = p[j];
            p[j] = swap;
        }
        for (int i = 0; i < permutation.Length; i++)
        {
            permutation[i] = p[i & (LatticeSize - 1)];
        }
        for (int i = 0; i < LatticeSize; i++)
        {
            double angle = random.NextDouble() * Math.PI * 2.0;
            gradientX[i] = (float)Math.Cos(angle);
            gradientY[i] = (float)Math.Sin(angle);
        }
        for (int i = 0; i < octaveOffsetX.Length; i++)
        {
            octaveOffsetX[i] = (float)(random.NextDouble() * LatticeSize);
            octaveOffsetY[i] = (float)(random.NextDouble() * LatticeSize);
        }
    }

    /// <summary>
    /// Noise at (x, y), one lattice cell per unit; about -0.7..0.7, 0 on lattice points, and it
    /// repeats every 256 units.
    /// </summary>
    public float Noise2D(float x, float y)
    {
        int x0 = (int)Math.Floor(x);
        int y0 = (int)Math.Floor(y);
        float fx = x - x0;
        float fy = y - y0;
        int ix = x0 & (LatticeSize - 1);
        int iy = y0 & (LatticeSize - 1);

        float n00 = Gradient(ix, iy, fx, fy);
        float n10 = Gradient(ix + 1, iy, fx - 1f, fy);
        float n01 = Gradient(ix, iy + 1, fx, fy - 1f);
        float n11 = Gradient(ix + 1, iy + 1, fx - 1f, fy - 1f);

        float u = Fade(fx);
        float v = Fade(fy);
        return Mathf.Lerp(Mathf.Lerp(n00, n10, u), Mathf.Lerp(n01, n11, u), v);
    }

    /// <summary>
    /// Sum of octaves of noise. frequency is the width, in input units, of the coarsest lattice
    /// cell (x / frequency is sampled); each further octave halves the cell width and the weight.
    /// The first octave has weight amplitude.
    /// </summary>
    public float FractalNoise2D(float x, float y, int octaves, float frequency, float amplitude)
    {
        float scale = frequency > 0f ? 1f / frequency : 1f;
        float weight = amplitude;
        float sum = 0f;
        for (int i = 0; i < octaves; i++)
        {
            int o = i % octaveOffsetX.Length;
            sum += Noise2D(x * scale + octaveOffsetX[o], y * scale + octaveOffsetY[o]) * weight;
            scale *= 2f;
            weight *= 0.5f;
        }
        return sum;
    }

    private float Gradient(int ix, int iy, float dx, float dy)
    {
        int g = permutation[permutation[ix & (LatticeSize - 1)] + (iy & (LatticeSize - 1))];
        return gradientX[g] * dx + gradientY[g] * dy;
    }

    // 6t^5 - 15t^4 + 10t^3: smooth at the cell edges in value, slope and curvature
    private static float Fade(float t)
    {
        return t * t * t * (t * (t * 6f - 15f) + 10f);
    }
}
