// Stand-in for Unity's colliders and bodies: Collider, BoxCollider, SphereCollider, CharacterController (+ CollisionFlags),
// Rigidbody, CollisionDetectionMode and RaycastHit. There is no mesh world: every collider is the world-space axis-aligned
// box around its shape, computed from its transform (position, rotation, scale of the object and its parents).
using System;

namespace UnityEngine
{
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        // The hit body's transform: the rigidbody's when the collider belongs to one, as in Unity.
        public Transform transform
        {
            get
            {
                if (collider == null) return null;
                var rb = collider.attachedRigidbody;
                return rb != null ? rb.transform : collider.transform;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent) { var rb = t.GetComponent<Rigidbody>(); if (rb != null) return rb; }
                return null;
            }
        }

        public Bounds bounds { get { return Shape(); } }

        internal virtual Bounds Shape() { return new Bounds(transform.position, Vector3.zero); }

        internal Vector3 WorldScale()
        {
            Vector3 s = transform.lossyScale;
            return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
        }

        // The world box around a local box (center, size) turned and scaled by the transform.
        internal Bounds Box(Vector3 center, Vector3 size)
        {
            Vector3 s = WorldScale();
            Vector3 h = new Vector3(size.x * s.x, size.y * s.y, size.z * s.z) * 0.5f;
            Vector3 ax = transform.TransformDirection(new Vector3(1, 0, 0));
            Vector3 ay = transform.TransformDirection(new Vector3(0, 1, 0));
            Vector3 az = transform.TransformDirection(new Vector3(0, 0, 1));
            var b = new Bounds(transform.position + transform.TransformDirection(new Vector3(center.x * s.x, center.y * s.y, center.z * s.z)), Vector3.zero);
            b.extents = new Vector3(
                Math.Abs(ax.x) * h.x + Math.Abs(ay.x) * h.y + Math.Abs(az.x) * h.z,
                Math.Abs(ax.y) * h.x + Math.Abs(ay.y) * h.y + Math.Abs(az.y) * h.z,
                Math.Abs(ax.z) * h.x + Math.Abs(ay.z) * h.y + Math.Abs(az.z) * h.z);
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1, 1, 1);
        internal override Bounds Shape() { return Box(center, size); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Bounds Shape()
        {
            Vector3 s = WorldScale();
            float r = radius * Math.Max(s.x, Math.Max(s.y, s.z));
            var b = Box(center, Vector3.zero);
            b.extents = new Vector3(r, r, r);
            return b;
        }
    }

    // Move slides along solid (non-trigger) colliders, one axis at a time, climbs ledges up to stepOffset, and reports what stopped it.
    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public bool isGrounded { get; private set; }
        public float stepOffset { get; set; } = 0.3f;

        internal override Bounds Shape() { return Box(center, new Vector3(2 * radius, Math.Max(height, 2 * radius), 2 * radius)); }

        public CollisionFlags Move(Vector3 motion)
        {
            var flags = CollisionFlags.None;
            bool blocked;
            float y = Physics.Sweep(this, new Vector3(0, motion.y, 0), out blocked).y;
            if (blocked) flags |= motion.y < 0 ? CollisionFlags.Below : CollisionFlags.Above;
            transform.position += new Vector3(0, y, 0);
            Side(new Vector3(motion.x, 0, 0), ref flags);
            Side(new Vector3(0, 0, motion.z), ref flags);
            isGrounded = (flags & CollisionFlags.Below) != 0;
            return flags;
        }

        // A side move that meets a ledge no higher than stepOffset goes up onto it.
        void Side(Vector3 d, ref CollisionFlags flags)
        {
            bool blocked, high, ignored;
            Vector3 m = Physics.Sweep(this, d, out blocked);
            if (blocked && stepOffset > 0)
            {
                Vector3 start = transform.position;
                transform.position += Physics.Sweep(this, new Vector3(0, stepOffset, 0), out ignored);
                Vector3 stepped = Physics.Sweep(this, d, out high);
                if (stepped.sqrMagnitude > m.sqrMagnitude)
                {
                    transform.position += stepped;
                    transform.position += Physics.Sweep(this, new Vector3(0, start.y - transform.position.y, 0), out ignored);
                    if (high) flags |= CollisionFlags.Sides;
                    return;
                }
                transform.position = start;
            }
            if (blocked) flags |= CollisionFlags.Sides;
            transform.position += m;
        }
    }

    // Moved by Physics.Simulate: gravity adds to velocity; a move that meets a solid collider stops at it and comes to rest.
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool freezeRotation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }

        internal void Step(float dt)
        {
            if (useGravity) velocity += Physics.gravity * dt;
            Vector3 d = velocity * dt;
            var col = GetComponent<Collider>();
            if (col != null && col.enabled && !col.isTrigger)
            {
                bool blocked;
                d = Physics.Sweep(col, d, out blocked);
                if (blocked) velocity = Vector3.zero;
            }
            transform.position += d;
        }
    }
}
