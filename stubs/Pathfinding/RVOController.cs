// Stand-in for A* Pathfinding's RVOController (local avoidance agent): keeps the agent settings the
// game reads and writes; it steers nothing.
using UnityEngine;

namespace Pathfinding.RVO
{
    public class RVOController : MonoBehaviour
    {
        public float radius = 5f;
        public float agentTimeHorizon = 2f;
        public float obstacleTimeHorizon = 2f;
        public bool locked;
    }
}
