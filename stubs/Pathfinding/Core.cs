// Stand-in for the A* Pathfinding Project 3.x core types (Int3, NNInfo, GraphHitInfo, Progress, AstarMath,
// GraphNode, GraphUpdateObject, Path/ABPath, AstarData, NavGraph): plain data plus a real A* search over
// the nodes of a graph.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    /// <summary>Integer position in millimetres (1 world unit = 1000).</summary>
    public struct Int3
    {
        public const int Precision = 1000;
        public int x;
        public int y;
        public int z;

        public Int3(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static explicit operator Int3(Vector3 v)
        {
            return new Int3(Mathf.RoundToInt(v.x * Precision), Mathf.RoundToInt(v.y * Precision), Mathf.RoundToInt(v.z * Precision));
        }

        public static explicit operator Vector3(Int3 i)
        {
            return new Vector3(i.x / (float)Precision, i.y / (float)Precision, i.z / (float)Precision);
        }

        public override string ToString()
        {
            return "( " + x + ", " + y + ", " + z + ")";
        }
    }

    public struct NNInfo
    {
        public GraphNode node;
        public Vector3 clampedPosition;

        public NNInfo(GraphNode node, Vector3 clampedPosition)
        {
            this.node = node;
            this.clampedPosition = clampedPosition;
        }
    }

    public struct GraphHitInfo
    {
    }

    /// <summary>Scan progress: a fraction 0..1 and what is being done.</summary>
    public struct Progress
    {
        public float progress;
        public string description;

        public Progress(float progress, string description)
        {
            this.progress = progress;
            this.description = description;
        }
    }

    public static class AstarMath
    {
        /// <summary>Smooth-step interpolation from start to end (zero slope at both ends).</summary>
        public static float Hermite(float start, float end, float value)
        {
            return Mathf.Lerp(start, end, value * value * (3.0f - 2.0f * value));
        }
    }

    /// <summary>A walkable (or blocked) point of a graph; its neighbours come from the graph.</summary>
    public class GraphNode
    {
        public Int3 position;
        public NavGraph graph;
        internal int index;
        internal bool walkable = true;
    }

    /// <summary>Describes an area of the graphs to update; updatePhysics re-checks the scene there.</summary>
    public class GraphUpdateObject
    {
        public Bounds bounds;
        public bool updatePhysics = true;

        public GraphUpdateObject()
        {
        }

        public GraphUpdateObject(Bounds b)
        {
            bounds = b;
        }
    }

    public class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();
        public OnPathDelegate callback;
        public PathCompleteState CompleteState;
        public PathState state;
        public string errorLog = "";

        public bool error
        {
            get { return CompleteState == PathCompleteState.Error; }
        }

        public void Error(string msg)
        {
            CompleteState = PathCompleteState.Error;
            errorLog += msg;
        }

        public float GetTotalLength()
        {
            if (vectorPath == null)
            {
                return float.PositiveInfinity;
            }
            float total = 0f;
            for (int i = 1; i < vectorPath.Count; i++)
            {
                total += Vector3.Distance(vectorPath[i - 1], vectorPath[i]);
            }
            return total;
        }

        internal virtual void Calculate(AstarPath astar)
        {
        }
    }

    /// <summary>A path from one point to another.</summary>
    public class ABPath : Path
    {
        public Vector3 startPoint;
        public Vector3 endPoint;
        public Vector3 originalEndPoint;
        public GraphNode startNode;
        public GraphNode endNode;

        public static ABPath Construct(Vector3 start, Vector3 end, OnPathDelegate callback = null)
        {
            var p = new ABPath();
            p.startPoint = start;
            p.endPoint = p.originalEndPoint = end;
            p.callback = callback;
            return p;
        }

        internal override void Calculate(AstarPath astar)
        {
            state = PathState.Processing;
            if (astar == null || astar.graphs.Length == 0)
            {
                Error("No graphs to search");
                return;
            }
            NNInfo s = astar.GetNearest(startPoint);
            NNInfo e = astar.GetNearest(endPoint);
            startNode = s.node;
            endNode = e.node;
            // As A*'s ABPath, the path ends at the closest point on the graph, not at the point asked for.
            endPoint = e.clampedPosition;
            if (startNode == null || endNode == null)
            {
                Error("Couldn't find a close walkable node to the " + (startNode == null ? "start" : "end") + " point");
                return;
            }
            if (startNode.graph != endNode.graph)
            {
                Error("Start and end nodes are in different graphs");
                return;
            }
            List<GraphNode> nodes = startNode.graph.Search(startNode, endNode);
            if (nodes == null)
            {
                Error("Searched whole area but could not find target");
                return;
            }
            vectorPath = startNode.graph.Simplify(startPoint, nodes, endPoint);
            CompleteState = PathCompleteState.Complete;
        }
    }

    public class AstarData
    {
        public NavGraph[] graphs = new NavGraph[0];

        /// <summary>Creates a graph of the given type and adds it to the graphs that get scanned.</summary>
        public NavGraph CreateGraph(System.Type type)
        {
            var g = (NavGraph)System.Activator.CreateInstance(type);
            var list = new List<NavGraph>(graphs);
            list.Add(g);
            graphs = list.ToArray();
            return g;
        }
    }

    /// <summary>Base of the graphs: a set of nodes with neighbours, searched with A* (Euclidean heuristic).</summary>
    public abstract class NavGraph
    {
        public string name;

        public abstract void ScanInternal(OnScanStatus statusCallback);
        public abstract void UpdateArea(GraphUpdateObject o);
        public abstract IEnumerable<GraphNode> Neighbours(GraphNode node);
        public abstract NNInfo GetNearest(Vector3 position);
        public abstract GraphNode[] Nodes { get; }

        /// <summary>Straightens a node chain: start point, the corners needed, end point.</summary>
        public virtual List<Vector3> Simplify(Vector3 start, List<GraphNode> nodes, Vector3 end)
        {
            var result = new List<Vector3>();
            result.Add(start);
            for (int i = 1; i < nodes.Count - 1; i++)
            {
                result.Add((Vector3)nodes[i].position);
            }
            result.Add(end);
            return result;
        }

        /// <summary>A* from start to end over walkable nodes; null when end can't be reached.</summary>
        public List<GraphNode> Search(GraphNode start, GraphNode end)
        {
            GraphNode[] nodes = Nodes;
            var g = new float[nodes.Length];
            var parent = new int[nodes.Length];
            var closed = new bool[nodes.Length];
            for (int i = 0; i < g.Length; i++)
            {
                g[i] = float.PositiveInfinity;
                parent[i] = -1;
            }
            Vector3 goal = (Vector3)end.position;
            var open = new PriorityQueue<GraphNode, float>();
            g[start.index] = 0f;
            open.Enqueue(start, Vector3.Distance((Vector3)start.position, goal));
            while (open.Count > 0)
            {
                GraphNode cur = open.Dequeue();
                if (closed[cur.index])
                {
                    continue;
                }
                if (cur == end)
                {
                    var result = new List<GraphNode>();
                    for (int i = cur.index; i >= 0; i = parent[i])
                    {
                        result.Add(nodes[i]);
                    }
                    result.Reverse();
                    return result;
                }
                closed[cur.index] = true;
                Vector3 cp = (Vector3)cur.position;
                foreach (GraphNode n in Neighbours(cur))
                {
                    if (closed[n.index])
                    {
                        continue;
                    }
                    Vector3 np = (Vector3)n.position;
                    float cost = g[cur.index] + Vector3.Distance(cp, np);
                    if (cost < g[n.index])
                    {
                        g[n.index] = cost;
                        parent[n.index] = cur.index;
                        open.Enqueue(n, cost + Vector3.Distance(np, goal));
                    }
                }
            }
            return null;
        }
    }
}
