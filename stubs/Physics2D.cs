// Stand-in for the Unity engine: 2D queries on boxes and circles, axis-aligned, scaled by their objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;

        protected Vector2 Center
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                // The offset is scaled but not rotated, and the shape never turns with its
                // transform here, unlike Unity, where a 2D collider rotates with its object.
                return (Vector2)transform.position + new Vector2(offset.x * scale.x, offset.y * scale.y);
            }
        }

        /// <summary>The point of this shape nearest to the given one; the point itself when inside.</summary>
        internal abstract Vector2 ClosestPoint(Vector2 point);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 ClosestPoint(Vector2 point)
        {
            Vector3 scale = transform.lossyScale;
            float hx = Math.Abs(size.x * scale.x) / 2, hy = Math.Abs(size.y * scale.y) / 2;
            Vector2 c = Center;
            return new Vector2(Mathf.Clamp(point.x, c.x - hx, c.x + hx), Mathf.Clamp(point.y, c.y - hy, c.y + hy));
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 ClosestPoint(Vector2 point)
        {
            Vector3 scale = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            Vector2 c = Center;
            Vector2 d = point - c;
            return d.magnitude <= r ? point : c + d.normalized * r;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;

        /// <summary>
        /// A hit without a collider throws here; Unity's RaycastHit2D.transform gives null in that
        /// case.
        /// </summary>
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics2D
    {
        static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        static bool Contains(Collider2D c, Vector2 point) { return Vector2.Distance(c.ClosestPoint(point), point) < 1e-6f; }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            return Colliders(layerMask).FirstOrDefault(c => Contains(c, point));
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask)
        {
            return Colliders(layerMask).Where(c => Contains(c, point)).ToArray();
        }

        /// <summary>
        /// Sweeps the circle from origin along direction for distance (none past the start when negative)
        /// and returns each collider it touches, nearest first, with the collider's point nearest to the
        /// circle where it first touches.
        /// </summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            distance = Math.Max(distance, 0f);
            Vector2 dir = direction.normalized;
            int steps = (int)Math.Ceiling(distance / Math.Max(radius * 0.1f, 1e-3f));
            var hits = new List<(float along, RaycastHit2D hit)>();
            foreach (Collider2D c in Colliders(layerMask))
                for (int i = 0; i <= steps; i++)
                {
                    float along = steps == 0 ? 0f : distance * i / steps;
                    Vector2 center = origin + dir * along;
                    Vector2 nearest = c.ClosestPoint(center);
                    if (Vector2.Distance(nearest, center) <= radius)
                    {
                        hits.Add((along, new RaycastHit2D { collider = c, point = nearest }));
                        break;
                    }
                }
            return hits.OrderBy(h => h.along).Select(h => h.hit).ToArray();
        }
    }
}
