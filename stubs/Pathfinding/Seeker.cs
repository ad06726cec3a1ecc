// Stand-in for A* Pathfinding's Seeker: StartPath queues an ABPath that is searched (A* over the
// scanned graph) on the seeker's next Update and handed to the callback; a newer request replaces a
// pending one.
using Pathfinding;
using UnityEngine;

public class Seeker : MonoBehaviour
{
    public OnPathDelegate pathCallback;

    private Path pending;

    public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
    {
        ABPath p = ABPath.Construct(start, end, callback);
        if (pending != null)
        {
            pending.Error("Canceled by a newer path request");
        }
        p.state = PathState.PathQueue;
        pending = p;
        return p;
    }

    private void Update()
    {
        if (pending == null)
        {
            return;
        }
        Path p = pending;
        pending = null;
        if (AstarPath.active == null)
        {
            p.Error("No AstarPath object in the scene");
        }
        else
        {
            AstarPath.active.Calculate(p);
        }
        p.state = PathState.Returned;
        if (p.callback != null)
        {
            p.callback(p);
        }
        if (pathCallback != null)
        {
            pathCallback(p);
        }
    }
}
