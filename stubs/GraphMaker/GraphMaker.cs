// Stand-in for Graph Maker (WMG_*): the axis graph keeps its series (point values, colour, name) and the
// scale of each line/point element, and animates those scales one element after another; it draws
// nothing.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WMG_GUI_Functions : MonoBehaviour
{
    public enum WMGpivotTypes
    {
        Center, Top
    }
}

public class WMG_Node : WMG_GUI_Functions
{
}

public class WMG_Link : WMG_GUI_Functions
{
}

public class WMG_Series : MonoBehaviour
{
    public List<Vector2> pointValues = new List<Vector2>();
    public string seriesName = "Series1";
    public Color lineColor = Color.white;
    public float linePadding;
    public bool AutoUpdateXDistBetween;
    public bool UseXDistBetweenToSpace;
    public WMG_GUI_Functions.WMGpivotTypes linePivot = WMG_GUI_Functions.WMGpivotTypes.Center;

    /// <summary>Current scale of each line segment (between consecutive points) and of each point.</summary>
    public List<Vector3> lineScales = new List<Vector3>();
    public List<Vector3> pointScales = new List<Vector3>();

    internal int LineCount
    {
        get { return Mathf.Max(0, pointValues.Count - 1); }
    }

    /// <summary>Keeps one scale per element as the point list grows or shrinks.</summary>
    internal void SyncScales()
    {
        Resize(lineScales, LineCount);
        Resize(pointScales, pointValues.Count);
    }

    private static void Resize(List<Vector3> list, int count)
    {
        while (list.Count < count)
        {
            list.Add(Vector3.one);
        }
        if (list.Count > count)
        {
            list.RemoveRange(count, list.Count - count);
        }
    }
}

public class WMG_Axis_Graph : WMG_GUI_Functions
{
    public List<GameObject> lineSeries = new List<GameObject>();
    public float xAxisMaxValue;
    public float xAxisMinValue;
    public float yAxisMaxValue;
    public float yAxisMinValue;
    public float xAxisLength = 100f;
    public float yAxisLength = 100f;
    public float xAxisLabelSpacingX;

    /// <summary>Adds a series as a child object and returns it.</summary>
    public WMG_Series addSeries()
    {
        var go = new GameObject("Series" + (lineSeries.Count + 1));
        go.transform.parent = transform;
        var series = go.AddComponent<WMG_Series>();
        series.seriesName = "Series" + (lineSeries.Count + 1);
        lineSeries.Add(go);
        return series;
    }

    private IEnumerable<WMG_Series> Series()
    {
        foreach (GameObject go in lineSeries)
        {
            WMG_Series s = go != null ? go.GetComponent<WMG_Series>() : null;
            if (s != null)
            {
                s.SyncScales();
                yield return s;
            }
        }
    }

    /// <summary>
    /// One scale vector per line (useLineWidthForX) or per point of every series. For lines a negative
    /// x means the line's own length in graph units; y is the given value.
    /// </summary>
    public List<Vector3> getSeriesScaleVectors(bool useLineWidthForX, float x, float y)
    {
        var result = new List<Vector3>();
        float xRange = Mathf.Max(xAxisMaxValue - xAxisMinValue, 1e-6f);
        float yRange = Mathf.Max(yAxisMaxValue - yAxisMinValue, 1e-6f);
        foreach (WMG_Series s in Series())
        {
            if (useLineWidthForX)
            {
                for (int i = 0; i < s.LineCount; i++)
                {
                    Vector2 a = s.pointValues[i];
                    Vector2 b = s.pointValues[i + 1];
                    float dx = (b.x - a.x) / xRange * xAxisLength;
                    float dy = (b.y - a.y) / yRange * yAxisLength;
                    result.Add(new Vector3(x < 0f ? Mathf.Sqrt(dx * dx + dy * dy) : x, y, 1f));
                }
            }
            else
            {
                for (int i = 0; i < s.pointValues.Count; i++)
                {
                    result.Add(new Vector3(x, y, 1f));
                }
            }
        }
        return result;
    }

    public void changeAllLinePivots(WMGpivotTypes newPivot)
    {
        foreach (WMG_Series s in Series())
        {
            s.linePivot = newPivot;
        }
    }

    /// <summary>
    /// Sets every point (or line) to its 'before' scale, then after 'delay' seconds scales them to
    /// 'after' one after another, each taking duration / count seconds (loopDir != 0: last first).
    /// </summary>
    public void animScaleOneByOne(bool animatingPoints, float duration, float delay, Holoville.HOTween.EaseType easeType, List<Vector3> before, List<Vector3> after, int loopDir)
    {
        var targets = new List<KeyValuePair<List<Vector3>, int>>();
        foreach (WMG_Series s in Series())
        {
            List<Vector3> list = animatingPoints ? s.pointScales : s.lineScales;
            for (int i = 0; i < list.Count; i++)
            {
                targets.Add(new KeyValuePair<List<Vector3>, int>(list, i));
            }
        }
        int count = Mathf.Min(targets.Count, Mathf.Min(before.Count, after.Count));
        for (int i = 0; i < count; i++)
        {
            targets[i].Key[targets[i].Value] = before[i];
        }
        if (count > 0)
        {
            StartCoroutine(AnimateScales(targets, before, after, count, duration, delay, loopDir != 0));
        }
    }

    private IEnumerator AnimateScales(List<KeyValuePair<List<Vector3>, int>> targets, List<Vector3> before, List<Vector3> after, int count, float duration, float delay, bool reverse)
    {
        float t = -delay;
        float each = duration / count;
        int done = 0;
        while (done < count)
        {
            t += Time.unscaledDeltaTime;
            done = 0;
            for (int k = 0; k < count; k++)
            {
                int i = reverse ? count - 1 - k : k;
                float f = each > 0f ? Mathf.Clamp01((t - k * each) / each) : (t >= 0f ? 1f : 0f);
                if (targets[i].Value < targets[i].Key.Count)
                {
                    targets[i].Key[targets[i].Value] = Vector3.Lerp(before[i], after[i], f);
                }
                if (f >= 1f)
                {
                    done++;
                }
            }
            yield return null;
        }
    }
}
