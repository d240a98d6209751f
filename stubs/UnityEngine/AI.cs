// Stand-in for Unity's navigation (UnityEngine.AI): no navmesh; an agent goes straight to its
// destination.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        public Vector3 destination;
        public Vector3 velocity;
        private bool hasPath;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        /// <summary>Moves toward the destination at speed, stopping at stoppingDistance.</summary>
        void Update()
        {
            var gap = destination - transform.position;
            var step = hasPath && !isStopped ? Mathf.Min(speed * Time.deltaTime, gap.magnitude - stoppingDistance) : 0;
            velocity = step > 0 ? gap.normalized * step / Time.deltaTime : Vector3.zero;
            transform.position += velocity * Time.deltaTime;
        }
    }
}
