// Stand-ins for the engine's 2D colliders as the project queries them: a collider's shape is its
// world-space rectangle (bounds), OverlapPoint and OverlapCollider test points and other enabled
// colliders of active objects against it. There is no 2D simulation and no 2D contact messages.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        static readonly List<Collider2D> s_All = new List<Collider2D>();

        public Collider2D() { s_All.Add(this); }

        public bool isTrigger { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        internal bool Live => !m_Destroyed && m_GameObject != null && enabled && m_GameObject.activeInHierarchy;

        public bool OverlapPoint(Vector2 point)
        {
            if (!Live) return false;
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }

        /// <summary>The other colliders whose rectangles overlap this one (the default filter leaves triggers out).</summary>
        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            if (!Live) return 0;
            s_All.RemoveAll(c => c.m_Destroyed);
            Bounds mine = bounds;
            int n = 0;
            foreach (Collider2D c in s_All)
            {
                if (n >= results.Length) break;
                if (c == this || !c.Live || c.isTrigger) continue;
                Bounds b = c.bounds;
                if (b.min.x <= mine.max.x && b.max.x >= mine.min.x && b.min.y <= mine.max.y && b.max.y >= mine.min.y) results[n++] = c;
            }
            return n;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }

        public override Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector2 h = size * 0.5f;
                var b = new Bounds(t.TransformPoint(new Vector3(offset.x - h.x, offset.y - h.y, 0)), Vector3.zero);
                b.Encapsulate(t.TransformPoint(new Vector3(offset.x + h.x, offset.y - h.y, 0)));
                b.Encapsulate(t.TransformPoint(new Vector3(offset.x - h.x, offset.y + h.y, 0)));
                b.Encapsulate(t.TransformPoint(new Vector3(offset.x + h.x, offset.y + h.y, 0)));
                return b;
            }
        }
    }

    public struct ContactFilter2D { }

    public class Collision2D { }
}
