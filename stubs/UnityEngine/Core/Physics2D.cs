// Stand-in for Unity's 2D physics: trigger colliders that report when they start to overlap, and overlap queries.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 Center => (Vector2)transform.position + Vector2.Scale(offset, transform.lossyScale);
        internal virtual Vector2 HalfSize => Vector2.zero;

        internal bool Overlaps(Vector2 center, Vector2 half) =>
            System.Math.Abs(Center.x - center.x) <= HalfSize.x + half.x && System.Math.Abs(Center.y - center.y) <= HalfSize.y + half.y;

        // The distance from a point to the collider's edge, 0 inside it.
        internal virtual float Distance(Vector2 point) =>
            new Vector2(System.Math.Max(System.Math.Abs(Center.x - point.x) - HalfSize.x, 0f), System.Math.Max(System.Math.Abs(Center.y - point.y) - HalfSize.y, 0f)).magnitude;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 HalfSize => Vector2.Scale(size, transform.lossyScale) / 2f;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 HalfSize => new Vector2(radius * System.Math.Abs(transform.lossyScale.x), radius * System.Math.Abs(transform.lossyScale.x));
        internal override float Distance(Vector2 point) => System.Math.Max((Center - point).magnitude - HalfSize.x, 0f);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() => Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();

        // Once a frame: each pair that starts to overlap, one of them a trigger, gets OnTriggerEnter2D on both objects.
        internal static void Step()
        {
            List<Collider2D> colliders = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.Overlaps(b.Center, b.HalfSize)) now.Add((a, b));
                }
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
            {
                if (a == null || b == null) continue;
                PlayerLoop.Send(a.gameObject, "OnTriggerEnter2D", b);
                if (a != null && b != null) PlayerLoop.Send(b.gameObject, "OnTriggerEnter2D", a);
            }
            touching = now;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            Colliders().Where(c => c.Distance(point) <= radius).ToArray();
    }
}
