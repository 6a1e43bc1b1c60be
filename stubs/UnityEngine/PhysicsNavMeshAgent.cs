// Stand-in for Unity's UnityEngine.NavMeshAgent (Unity 5): without a navigation mesh the agent walks straight to its
// destination at its speed, facing where it goes, and halts stoppingDistance short of it; Physics.Simulate moves it.
using System;

namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public Vector3 velocity { get; set; }
        bool hasPath, stopped;
        Vector3 target;

        public bool SetDestination(Vector3 target) { this.target = target; hasPath = true; return true; }

        public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, target) : 0f; } }

        public void Stop() { stopped = true; velocity = Vector3.zero; }

        internal void Step(float dt)
        {
            float dist = remainingDistance;
            if (!hasPath || stopped || dist <= stoppingDistance || dist < 1e-4f) { velocity = Vector3.zero; return; }
            Vector3 dir = (target - transform.position) / dist;
            transform.position += dir * Math.Min(speed * dt, dist - stoppingDistance);
            velocity = dir * speed;
            if (Math.Abs(dir.x) + Math.Abs(dir.z) > 1e-4f) transform.rotation = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z), Vector3.up);
        }
    }
}
