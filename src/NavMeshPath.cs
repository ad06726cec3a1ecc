/*
 * Delegate returning the next target points from a path and a current position.
 */
using UnityEngine;
using Pathfinding;
using Pathfinding.Serialization;

public delegate UnityEngine.Vector3[] GetNextTargetDelegate (Path p, Vector3 currentPosition);
