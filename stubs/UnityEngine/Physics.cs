// Stand-in for the Unity engine's 2D physics (UnityEngine): raycasts are point tests against the
// enabled box colliders of active objects; bodies keep their values and are not simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        Rect Bounds()
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.position + Vector3.Scale(s, offset);
            float w = Mathf.Abs(size.x * s.x), h = Mathf.Abs(size.y * s.y);
            return new Rect(c.x - w / 2, c.y - h / 2, w, h);
        }

        internal bool OverlapPoint(Vector2 p)
        {
            Rect r = Bounds();
            return p.x >= r.x && p.x <= r.x + r.width && p.y >= r.y && p.y <= r.y + r.height;
        }

        internal bool Overlaps(BoxCollider2D other)
        {
            Rect a = Bounds(), b = other.Bounds();
            return a.x <= b.x + b.width && b.x <= a.x + a.width && a.y <= b.y + b.height && b.y <= a.y + a.height;
        }
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1;
        public Vector2 velocity;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
        }

        /// <summary>
        /// Direction and distance are ignored here: only boxes under the origin are hit, where
        /// Unity casts along the ray.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit2D>();
            foreach (GameObject go in EngineHost.world.ToArray())
            {
                if (go.destroyed || go.asset || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (BoxCollider2D box in go.components.OfType<BoxCollider2D>())
                    if (box.enabled && box.OverlapPoint(origin)) hits.Add(new RaycastHit2D { collider = box });
            }
            return hits.ToArray();
        }
    }
}
