// Stand-in for the Unity engine: navigation. The walkable floor is the plane y = 0 and an agent
// walks straight toward its destination.
using System;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
        public bool hit { get; internal set; }
    }

    public static class NavMesh
    {
        /// <summary>
        /// This stub ignores areaMask, unlike Unity, which samples only the masked areas.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            bool found = Math.Abs(sourcePosition.y) <= maxDistance;
            hit = new NavMeshHit { position = found ? new Vector3(sourcePosition.x, 0, sourcePosition.z) : new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity), hit = found };
            return found;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        [NonSerialized] Vector3? target;

        public Vector3 destination
        {
            get => target ?? transform.position;
            set => SetDestination(value);
        }

        /// <summary>
        /// Always true in this stub, unlike Unity, which can return false when the path request
        /// fails.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            this.target = new Vector3(target.x, 0, target.z);
            return true;
        }

        /// <summary>Each physics step: toward the destination at speed, facing the way it walks.</summary>
        internal void Step(float dt)
        {
            if (!enabled || isStopped || target == null) return;
            Vector3 pos = transform.position;
            Vector3 to = new Vector3(target.Value.x - pos.x, 0, target.Value.z - pos.z);
            if (to.sqrMagnitude < 1e-8f) return;
            float step = speed * dt;
            transform.position = to.magnitude <= step ? new Vector3(target.Value.x, pos.y, target.Value.z) : pos + to.normalized * step;
            transform.forward = to;
        }
    }
}
