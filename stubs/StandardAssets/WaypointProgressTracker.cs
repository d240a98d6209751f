// Replacement for Unity Standard Assets' waypoint utility, written from MoveObject's calls: a
// circuit of child waypoints and a tracker that moves a target along it.
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    /// <summary>The waypoints are the children, in order.</summary>
    public class WaypointCircuit : MonoBehaviour
    {
        public int Length => transform.childCount;

        public Transform[] Waypoints
        {
            get
            {
                var waypoints = new Transform[Length];
                for (int i = 0; i < Length; i++)
                    waypoints[i] = transform.GetChild(i);
                return waypoints;
            }
        }
    }

    public class WaypointProgressTracker : MonoBehaviour
    {
        public WaypointCircuit circuit;
        public Transform target;
        public int progressNum;
        [SerializeField]
        private float reachDistance = 3;

        /// <summary>Stands the object at waypoint 0 and puts the target at waypoint 1.</summary>
        protected void Start()
        {
            progressNum = 0;
            transform.position = circuit.Waypoints[0].position;
            target.position = circuit.Waypoints[1 % circuit.Length].position;
        }

        /// <summary>Within reach of the target, that waypoint is reached and the target moves on.</summary>
        protected virtual void Update()
        {
            if (Vector3.Distance(transform.position, target.position) > reachDistance)
                return;
            progressNum = (progressNum + 1) % circuit.Length;
            target.position = circuit.Waypoints[(progressNum + 1) % circuit.Length].position;
        }
    }
}
