// Stand-in for A* Pathfinding's AstarPath: the scene-wide pathfinding object. Holds the graphs
// (AstarData), scans them (reporting Progress), answers nearest-node queries, applies graph updates
// (after their delay, on the next frames) and computes the paths that Seekers ask for.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    public AstarData astarData = new AstarData();
    public PathLog logPathResults = PathLog.Normal;

    private readonly List<KeyValuePair<float, GraphUpdateObject>> pendingUpdates = new List<KeyValuePair<float, GraphUpdateObject>>();

    public NavGraph[] graphs
    {
        get { return astarData.graphs; }
    }

    private void Awake()
    {
        active = this;
    }

    private void OnDestroy()
    {
        if (active == this)
        {
            active = null;
        }
    }

    public void Scan()
    {
        ScanLoop(null);
    }

    /// <summary>Scans every graph now, calling statusCallback with the overall progress.</summary>
    public void ScanLoop(OnScanStatus statusCallback)
    {
        NavGraph[] gs = graphs;
        for (int i = 0; i < gs.Length; i++)
        {
            int index = i;
            gs[i].ScanInternal(p =>
            {
                if (statusCallback != null)
                {
                    statusCallback(new Progress(Mathf.Lerp(index / (float)gs.Length, (index + 1) / (float)gs.Length, p.progress),
                        "Scanning graph " + (index + 1) + " of " + gs.Length + " - " + p.description));
                }
            });
        }
        if (statusCallback != null)
        {
            statusCallback(new Progress(1f, "Done"));
        }
    }

    /// <summary>The nearest walkable node of any graph, and the closest point on it.</summary>
    public NNInfo GetNearest(Vector3 position)
    {
        var best = new NNInfo(null, position);
        float bestDist = float.PositiveInfinity;
        foreach (NavGraph g in graphs)
        {
            NNInfo info = g.GetNearest(position);
            if (info.node == null)
            {
                continue;
            }
            float d = (info.clampedPosition - position).sqrMagnitude;
            if (d < bestDist)
            {
                bestDist = d;
                best = info;
            }
        }
        return best;
    }

    public void UpdateGraphs(GraphUpdateObject ob)
    {
        UpdateGraphs(ob, 0f);
    }

    /// <summary>Queues a graph update, applied on the first frame after t seconds.</summary>
    public void UpdateGraphs(GraphUpdateObject ob, float t)
    {
        pendingUpdates.Add(new KeyValuePair<float, GraphUpdateObject>(Time.time + t, ob));
    }

    private void ApplyUpdate(GraphUpdateObject ob)
    {
        foreach (NavGraph g in graphs)
        {
            g.UpdateArea(ob);
        }
    }

    private void Update()
    {
        ApplyDueUpdates();
    }

    private void ApplyDueUpdates()
    {
        for (int i = 0; i < pendingUpdates.Count; i++)
        {
            if (pendingUpdates[i].Key <= Time.time)
            {
                GraphUpdateObject ob = pendingUpdates[i].Value;
                pendingUpdates.RemoveAt(i--);
                ApplyUpdate(ob);
            }
        }
    }

    /// <summary>Computes a path now (graph updates already due are applied first).</summary>
    internal void Calculate(Path p)
    {
        ApplyDueUpdates();
        p.state = PathState.Processing;
        p.Calculate(this);
        p.state = PathState.Returned;
        if (p.error && logPathResults != PathLog.None)
        {
            Debug.LogWarning("Path Failed : " + p.errorLog);
        }
    }
}
