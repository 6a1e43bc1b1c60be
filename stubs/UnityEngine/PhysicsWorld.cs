// Stand-in for Unity's UnityEngine.Physics: queries (Raycast, CapsuleCast, OverlapSphere) against the world boxes of the
// enabled colliders on active objects, nearest hit first, and the per-frame step (Simulate) that moves rigidbodies and
// navigation agents and sends OnTriggerEnter/OnTriggerExit when a trigger's box begins/ends to overlap another collider's.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, Vector3.zero, direction, maxDistance, out hitInfo, c => (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        // The capsule is taken as its bounding box (point1..point2 grown by radius), swept along direction.
        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector3 half = new Vector3(Math.Abs(point2.x - point1.x) * 0.5f + radius, Math.Abs(point2.y - point1.y) * 0.5f + radius, Math.Abs(point2.z - point1.z) * 0.5f + radius);
            return Cast((point1 + point2) * 0.5f, half, direction, maxDistance, out hitInfo, c => (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var found = new List<Collider>();
            foreach (var c in Live())
            {
                Bounds b = c.bounds;
                Vector3 lo = b.min, hi = b.max;
                float dx = Math.Max(lo.x - position.x, Math.Max(0, position.x - hi.x));
                float dy = Math.Max(lo.y - position.y, Math.Max(0, position.y - hi.y));
                float dz = Math.Max(lo.z - position.z, Math.Max(0, position.z - hi.z));
                if (dx * dx + dy * dy + dz * dz <= radius * radius) found.Add(c);
            }
            return found.ToArray();
        }

        static List<Collider> Live()
        {
            var list = new List<Collider>();
            foreach (var c in Object.FindObjectsOfType<Collider>()) if (c.enabled) list.Add(c);
            return list;
        }

        // Sweeps a box (center, half size) along direction; colliders the box starts inside are not hit, as in Unity.
        static bool Cast(Vector3 center, Vector3 half, Vector3 direction, float maxDistance, out RaycastHit hit, Func<Collider, bool> accept)
        {
            hit = default(RaycastHit);
            float len = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y + direction.z * direction.z);
            if (len == 0) return false;
            Vector3 d = direction / len;
            float best = float.PositiveInfinity;
            foreach (var c in Live())
            {
                if (!accept(c)) continue;
                Bounds b = c.bounds;
                b.extents += half;
                float t;
                if (Inside(b, center) || !Enter(b, center, d, out t) || t > maxDistance || t >= best) continue;
                best = t;
                // For CapsuleCast this point is the centre of the swept box where it first touches
                // the collider's box, not the contact point on the collider's surface that Unity's
                // CapsuleCast reports; for Raycast, whose half size is zero, it lies on the box's
                // face.
                hit = new RaycastHit { collider = c, point = center + d * t, distance = t };
            }
            return hit.collider != null;
        }

        static bool Inside(Bounds b, Vector3 p)
        {
            Vector3 lo = b.min, hi = b.max;
            return p.x > lo.x && p.x < hi.x && p.y > lo.y && p.y < hi.y && p.z > lo.z && p.z < hi.z;
        }

        static bool Enter(Bounds b, Vector3 o, Vector3 d, out float t)
        {
            Vector3 lo = b.min, hi = b.max;
            float near = 0, far = float.PositiveInfinity;
            bool ok = Slab(lo.x, hi.x, o.x, d.x, ref near, ref far) && Slab(lo.y, hi.y, o.y, d.y, ref near, ref far) && Slab(lo.z, hi.z, o.z, d.z, ref near, ref far);
            t = near;
            return ok && near <= far && far > 0; // a ray leaving a box from its face does not hit it
        }

        static bool Slab(float lo, float hi, float o, float d, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-9f) return o >= lo && o <= hi;
            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return true;
        }

        // How far self can move along motion before its box meets a solid collider (not its own or its children's).
        internal static Vector3 Sweep(Collider self, Vector3 motion, out bool blocked)
        {
            blocked = false;
            float len = (float)Math.Sqrt(motion.x * motion.x + motion.y * motion.y + motion.z * motion.z);
            if (len == 0) return motion;
            Bounds b = self.bounds;
            RaycastHit hit;
            if (!Cast(b.center, b.extents, motion, len, out hit, c => !c.isTrigger && !c.transform.IsChildOf(self.transform))) return motion;
            blocked = true;
            return motion * (Math.Max(0, hit.distance - 0.001f) / len);
        }

        sealed class Ref : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) a, (Collider, Collider) b) { return ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2); }
            public int GetHashCode((Collider, Collider) p) { return RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2); }
        }

        // Pairs (receiver's collider, other collider) overlapping at the end of the last step.
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(new Ref());

        static bool HasBody(Collider c) { return c is CharacterController || c.attachedRigidbody != null; }

        internal static void Simulate(float deltaTime)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>()) rb.Step(deltaTime);
            foreach (var agent in Object.FindObjectsOfType<NavMeshAgent>()) if (agent.enabled) agent.Step(deltaTime);

            var live = Live();
            var box = new Bounds[live.Count];
            var body = new bool[live.Count];
            for (int i = 0; i < live.Count; i++) { box[i] = live[i].bounds; body[i] = HasBody(live[i]); }
            var now = new HashSet<(Collider, Collider)>(new Ref());
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject || (!body[i] && !body[j])) continue;
                    if (!box[i].Intersects(box[j])) continue;
                    now.Add((a, b));
                    now.Add((b, a));
                }
            var alive = new HashSet<Collider>(live, ReferenceEqualityComparer.Instance);
            var exits = new List<(Collider, Collider)>();
            foreach (var p in touching)
                if (!now.Contains(p) && alive.Contains(p.Item1) && alive.Contains(p.Item2)) exits.Add(p);
            var enters = new List<(Collider, Collider)>();
            foreach (var p in now) if (!touching.Contains(p)) enters.Add(p);
            touching = now;
            foreach (var p in exits) Send(p, "OnTriggerExit");
            foreach (var p in enters) Send(p, "OnTriggerEnter");
        }

        static void Send((Collider, Collider) p, string message)
        {
            if (p.Item1 != null && p.Item2 != null) p.Item1.gameObject.SendMessage(message, p.Item2, SendMessageOptions.DontRequireReceiver);
        }
    }
}
