// Stand-in for Unity's UnityEngine.Bounds: an axis-aligned box in world space (what Collider.bounds returns).
namespace UnityEngine
{
    /// <summary>
    /// Stores a box as its center and half-size extents; Intersects treats boxes that only touch as
    /// overlapping.
    /// </summary>
    public struct Bounds
    {
        public Vector3 center { get; set; }
        public Vector3 extents { get; set; }

        public Bounds(Vector3 center, Vector3 size) : this() { this.center = center; extents = size * 0.5f; }

        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Intersects(Bounds b)
        {
            Vector3 a0 = min, a1 = max, b0 = b.min, b1 = b.max;
            return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
        }
    }
}
