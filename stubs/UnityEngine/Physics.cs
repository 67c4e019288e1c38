// Stand-in for Unity's 2D (and minimal 3D) physics queries: point tests against enabled colliders of
// active objects, front-most (smallest z) first. No simulation.
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal virtual bool ContainsPoint(Vector2 p) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override bool ContainsPoint(Vector2 p)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(p.x, p.y, transform.position.z));
            return local.x >= offset.x - size.x / 2f && local.x <= offset.x + size.x / 2f && local.y >= offset.y - size.y / 2f && local.y <= offset.y + size.y / 2f;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        static Collider2D[] Under(Vector2 p, int mask)
        {
            return Object.FindObjectsOfType<Collider2D>()
                .Where(c => c.enabled && ((1 << c.gameObject.layer) & mask) != 0 && c.ContainsPoint(p))
                .OrderBy(c => c.transform.position.z).ToArray();
        }

        /// <summary>A zero direction tests the point only, as the game's callers use it.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 step = direction.sqrMagnitude > 0 ? direction.normalized * 0.05f : Vector2.zero;
            // Unity casts the ray exactly, but here it is sampled every 0.05 world units, and only
            // up to 2000 steps (100 units), so a collider thinner than a step can be skipped and
            // the hit point is the first sample inside a collider rather than its edge.
            int steps = step == Vector2.zero ? 1 : (int)Mathf.Min(2000f, distance / 0.05f) + 1;
            for (int i = 0; i < steps; i++)
            {
                var p = origin + step * i;
                var hit = Under(p, layerMask).FirstOrDefault();
                if (hit != null) return new RaycastHit2D { collider = hit, point = p };
            }
            return new RaycastHit2D();
        }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) { return Under(point, layerMask).FirstOrDefault(); }

        /// <summary>The object whose collider (2D, or 3D box) is front-most under a screen point, seen from the main camera.</summary>
        public static GameObject PickObject(Vector3 screenPoint)
        {
            var cam = Camera.main;
            if (cam == null) return null;
            var world = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
            var c2 = OverlapPoint(world, AllLayers);
            if (c2 != null) return c2.gameObject;
            RaycastHit hit;
            return Physics.Raycast(cam.ScreenPointToRay(screenPoint), out hit) ? hit.collider.gameObject : null;
        }
    }

    public class Collider : Component
    {
        internal bool enabledValue = true;
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
    }
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        /// <summary>Ray against the world-aligned bounds of enabled 3D colliders of active objects; the nearest hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance = Mathf.Infinity)
        {
            // Each collider is tested as an unrotated box taken from its bounds, unlike Unity,
            // which tests the collider's real, rotated shape.
            hit = new RaycastHit();
            float best = distance;
            foreach (var c in Object.FindObjectsOfType<Collider>().Where(c => c.enabled))
            {
                var b = c.bounds;
                float tmin = 0f, tmax = best;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
                    if (System.Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) miss = true; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
                    tmin = System.Math.Max(tmin, t1); tmax = System.Math.Min(tmax, t2);
                    if (tmin > tmax) miss = true;
                }
                if (!miss && tmin < best) { best = tmin; hit = new RaycastHit { collider = c, point = ray.GetPoint(tmin), distance = tmin }; }
            }
            return hit.collider != null;
        }
        /// <summary>
        /// This stub ignores the layer mask, unlike Unity, which skips colliders on layers outside
        /// it.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask) { return Raycast(ray, out hit, distance); }
    }
}
