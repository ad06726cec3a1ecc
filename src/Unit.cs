using System.Collections.Generic;
using Pathfinding;
using Pathfinding.RVO;
using UnityEngine;

/// <summary>
/// A BaseUnit that moves (research ship, helicopter, tanker, deep drill ship). MoveTo asks the
/// Seeker for a path and Update follows its points at speed, turning at turnSpeed; a unit slows
/// down while it still faces away from its next point.
/// </summary>
[RequireComponent(typeof(Seeker))]
public class Unit : BaseUnit
{
    public delegate void OnEndOfPathDelegate();
    public delegate void OnGetPathDelegate(ABPath path);

    /// <summary>
    /// Raised once when the unit reaches the last point of its path.
    /// </summary>
    public OnEndOfPathDelegate onEndOfPath;
    /// <summary>
    /// Raised for every path the Seeker returns for a MoveTo, also for failed ones (p.error).
    /// </summary>
    public OnGetPathDelegate onGetPath;

    /// <summary>
    /// World units per second on a straight course.
    /// </summary>
    public float speed = 60f;
    /// <summary>
    /// How fast the heading turns towards the next point (share of the turn per second).
    /// </summary>
    public float turnSpeed = 3f;
    /// <summary>
    /// A point closer than this is passed and the next one is steered for.
    /// </summary>
    public float pickNextWaypointDistance = 10f;
    /// <summary>
    /// The path ends when the last point is closer than this.
    /// </summary>
    public float endReachedDistance = 1f;
    /// <summary>
    /// Share of the speed kept while the unit faces away from its next point.
    /// </summary>
    public float minMoveScale = 0.1f;

    private Seeker seeker;
    private RVOController rvoController;
    private List<Vector3> path;
    private int waypoint;
    /// <summary>
    /// Counts move requests, so the answer to an older request is ignored.
    /// </summary>
    private int pathRequest;
    private bool waitingForPath;
    private bool movementEnabled = true;

    protected override void Awake()
    {
        base.Awake();
        seeker = GetComponent<Seeker>();
        if (seeker == null)
        {
            seeker = gameObject.AddComponent<Seeker>();
        }
        // Added before any Start runs, so an action that clears onTap in its Start (TaxiOil) wins.
        onTap += OnTapMove;
    }

    protected override void Start()
    {
        base.Start();
        rvoController = GetComponentInChildren<RVOController>();
    }

    protected override void Update()
    {
        base.Update();

        if (path == null)
        {
            return;
        }
        if (!movementEnabled || movementLocked)
        {
            ClearPath();
            return;
        }
        // A locked avoidance agent holds its place (a tanker loading oil), keeping its path.
        if (rvoController != null && rvoController.locked)
        {
            return;
        }
        FollowPath(Time.deltaTime);
    }

    #region Movement

    public void MoveTo(Vector3 target)
    {
        if (!CanMove())
        {
            return;
        }
        ClearPath();
        int request = pathRequest;
        waitingForPath = true;
        seeker.StartPath(transform.position, target, p => OnPathComplete(p, request));
    }

    public void MoveOnVectorPath(Vector3[] vectorPath)
    {
        if (!CanMove())
        {
            return;
        }
        ClearPath();
        if (vectorPath == null || vectorPath.Length == 0)
        {
            Debug.LogWarning(this + " MoveOnVectorPath got no points.");
            return;
        }
        path = new List<Vector3>(vectorPath);
    }

    public bool IsMoving()
    {
        return waitingForPath || path != null;
    }

    /// <summary>
    /// false stops the unit and ignores later move orders (the unit is being replaced); true allows
    /// moving again.
    /// </summary>
    public void SetMovementState(bool state)
    {
        movementEnabled = state;
        if (!state)
        {
            ClearPath();
        }
    }

    private bool CanMove()
    {
        if (!movementEnabled)
        {
            Debug.Log(this + " can not move any more.");
            return false;
        }
        if (movementLocked)
        {
            Debug.Log(this + " movement is locked.");
            return false;
        }
        return true;
    }

    private void ClearPath()
    {
        path = null;
        waypoint = 0;
        waitingForPath = false;
        pathRequest++;
    }

    private void OnPathComplete(Path p, int request)
    {
        if (request != pathRequest)
        {
            return;
        }
        waitingForPath = false;

        if (p.error)
        {
            Debug.LogWarning(this + " got no path: " + p.errorLog);
        }
        else if (p.vectorPath != null && p.vectorPath.Count > 0)
        {
            path = new List<Vector3>(p.vectorPath);
            waypoint = 0;
        }

        // Last, since a handler may give a new order (AiPlayer retries when the path failed).
        if (onGetPath != null)
        {
            onGetPath(p as ABPath);
        }
    }

    private void FollowPath(float deltaTime)
    {
        Vector3 position = transform.position;

        while (waypoint < path.Count - 1 && Flat(path[waypoint] - position).magnitude < pickNextWaypointDistance)
        {
            waypoint++;
        }

        Vector3 toTarget = Flat(path[waypoint] - position);
        float distance = toTarget.magnitude;
        if (waypoint == path.Count - 1 && distance <= endReachedDistance)
        {
            ReachEndOfPath();
            return;
        }
        if (distance < 0.0001f)
        {
            waypoint++;
            return;
        }

        Vector3 direction = toTarget / distance;
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), turnSpeed * deltaTime);

        float facing = Vector3.Dot(Flat(transform.forward).normalized, direction);
        float step = speed * Mathf.Max(facing, minMoveScale) * deltaTime;
        Vector3 move = step >= distance ? toTarget : direction * step;
        transform.position = position + move;
    }

    private void ReachEndOfPath()
    {
        ClearPath();
        if (onEndOfPath != null)
        {
            onEndOfPath();
        }
    }

    /// <summary>
    /// Units keep their own height (sea level, flight height); only x and z are steered.
    /// </summary>
    private static Vector3 Flat(Vector3 v)
    {
        return new Vector3(v.x, 0f, v.z);
    }

    #endregion

    /// <summary>
    /// A tap on the sea (or a shift-tap on the minimap) while this unit is selected.
    /// </summary>
    private void OnTapMove(Vector3 point)
    {
        if (!CanMove())
        {
            return;
        }
        if (isLocalControlled)
        {
            SingletonInstantiatingMonoBehaviour<GuiLocator>.Instance.GuiTycoonHud.AddUnitMoveToLocation(point);
        }
        MoveTo(point);
    }
}
