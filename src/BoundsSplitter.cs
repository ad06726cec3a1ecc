using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cuts a rectangle (in x and z; y is kept) into smaller ones that tile it without overlapping,
/// by straight cuts across the whole piece being cut.
/// </summary>
public static class BoundsSplitter
{
    /// <summary>
    /// sizes holds the limits for the first cut: x the smallest width a piece may get, y the width
    /// above which a piece is cut again, z and w the same for the depth (z). A piece wider than y
    /// (or deeper than w) is cut along its more oversized side, at a random distance between the
    /// smallest size and the cut-again size from its low edge, leaving at least the smallest size
    /// on the other side. Each new piece draws its own limits from the ranges, as the caller drew
    /// sizes: minSizeXRanges (x..y) for the smallest width and (z..w) for the cut-again width,
    /// minSizeZRanges likewise for the depth, so piece sizes vary across the map.
    /// A piece too small to leave two smallest-size parts is kept as it is.
    /// </summary>
    public static List<Bounds> Split(System.Random random, Bounds bounds, Vector4 minSizeXRanges, Vector4 minSizeZRanges, Vector4 sizes)
    {
        var result = new List<Bounds>();
        var pending = new Stack<KeyValuePair<Bounds, Vector4>>();
        pending.Push(new KeyValuePair<Bounds, Vector4>(bounds, sizes));
        while (pending.Count > 0)
        {
            var item = pending.Pop();
            Bounds piece = item.Key;
            Vector4 limits = item.Value;
            float smallestX = Mathf.Max(1f, limits.x);
            float cutAgainX = Mathf.Max(smallestX, limits.y);
            float smallestZ = Mathf.Max(1f, limits.z);
            float cutAgainZ = Mathf.Max(smallestZ, limits.w);

            Vector3 size = piece.size;
            bool cutX = size.x > cutAgainX && size.x >= 2f * smallestX;
            bool cutZ = size.z > cutAgainZ && size.z >= 2f * smallestZ;
            if (!cutX && !cutZ)
            {
                result.Add(piece);
                continue;
            }

            bool alongX = cutX && (!cutZ || size.x / cutAgainX >= size.z / cutAgainZ);
            float length = alongX ? size.x : size.z;
            float smallest = alongX ? smallestX : smallestZ;
            float largest = Mathf.Min(alongX ? cutAgainX : cutAgainZ, length - smallest);
            float cut = Mathf.Lerp(smallest, largest, (float)random.NextDouble());

            Vector3 min = piece.min;
            Vector3 max = piece.max;
            var low = new Bounds();
            var high = new Bounds();
            if (alongX)
            {
                low.SetMinMax(min, new Vector3(min.x + cut, max.y, max.z));
                high.SetMinMax(new Vector3(min.x + cut, min.y, min.z), max);
            }
            else
            {
                low.SetMinMax(min, new Vector3(max.x, max.y, min.z + cut));
                high.SetMinMax(new Vector3(min.x, min.y, min.z + cut), max);
            }

            // The high piece is pushed first, so the output runs outward from the low corner.
            pending.Push(new KeyValuePair<Bounds, Vector4>(high, PickSizes(random, minSizeXRanges, minSizeZRanges)));
            pending.Push(new KeyValuePair<Bounds, Vector4>(low, PickSizes(random, minSizeXRanges, minSizeZRanges)));
        }
        return result;
    }

    private static Vector4 PickSizes(System.Random random, Vector4 minSizeXRanges, Vector4 minSizeZRanges)
    {
        return new Vector4(Mathf.Lerp(minSizeXRanges.x, minSizeXRanges.y, (float)random.NextDouble()),
                           Mathf.Lerp(minSizeXRanges.z, minSizeXRanges.w, (float)random.NextDouble()),
                           Mathf.Lerp(minSizeZRanges.x, minSizeZRanges.y, (float)random.NextDouble()),
                           Mathf.Lerp(minSizeZRanges.z, minSizeZRanges.w, (float)random.NextDouble()));
    }
}
