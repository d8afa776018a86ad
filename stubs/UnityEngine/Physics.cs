// Stand-ins for the engine's 3D physics queries and trigger messages. There is no simulation:
// a collider's shape is its world-space box (bounds, from the transform and the shape's centre and
// size), Physics.Raycast tests rays against those boxes, and a per-frame step sends
// OnTriggerEnter / OnTriggerStay / OnTriggerExit for overlapping boxes where one is a trigger and
// one side has a Rigidbody, as the engine does. Rigidbodies keep their settings only.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class Collider : Component
    {
        public Collider() { Physics.Register(this); }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => m_GameObject?.GetComponentInParent<Rigidbody>();
        public virtual Bounds bounds => WorldBox(Vector3.zero, Vector3.one);

        internal bool Live => !m_Destroyed && m_GameObject != null && enabled && m_GameObject.activeInHierarchy;

        // The world-space box around a local box (rotation and scale applied to its corners).
        protected Bounds WorldBox(Vector3 center, Vector3 size)
        {
            Transform t = transform;
            Vector3 h = size * 0.5f;
            var b = new Bounds(t.TransformPoint(center - h), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => WorldBox(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * r));
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
    }

    public class Collision { }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
    }

    /// <summary>Layers by name: the engine's built-in ones and those the project names.</summary>
    public struct LayerMask
    {
        static readonly string[] s_Names = MakeTable();
        int m_Mask;

        static string[] MakeTable()
        {
            var names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "Ground";
            return names;
        }

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };

        public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(s_Names, layerName);

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : "";

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        static readonly List<Collider> s_Colliders = new List<Collider>();
        static Dictionary<(int, int), (Collider a, Collider b)> s_Touching = new Dictionary<(int, int), (Collider, Collider)>();

        internal static void Register(Collider c)
        {
            s_Colliders.Add(c);
            Engine.AddSystem(StepTriggers);
        }

        static List<Collider> LiveColliders()
        {
            s_Colliders.RemoveAll(c => c.m_Destroyed);
            return s_Colliders.Where(c => c.Live).ToList();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(ray.origin, ray.direction, maxDistance, layerMask).ToArray();

        // Every box the ray enters within maxDistance, nearest first. As in the engine, a ray that
        // starts inside a collider does not hit it.
        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f) return hits;
            Vector3 dir = direction.normalized;
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (!Enter(c.bounds, origin, dir, out float t, out Vector3 normal) || t > maxDistance) continue;
                hits.Add(new RaycastHit { collider = c, point = origin + dir * t, normal = normal, distance = t });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        // Slab test of a ray against a box: the distance at which it enters and the face it crosses.
        static bool Enter(Bounds b, Vector3 o, Vector3 d, out float tEnter, out Vector3 normal)
        {
            Vector3 min = b.min, max = b.max;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1;
            float side = 0;
            tEnter = 0;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                float near = Mathf.Min(t1, t2), far = Mathf.Max(t1, t2);
                if (near > tMin)
                {
                    tMin = near;
                    axis = i;
                    side = d[i] > 0 ? -1f : 1f;
                }
                tMax = Mathf.Min(tMax, far);
                if (tMin > tMax) return false;
            }
            if (axis < 0 || tMin < 0) return false;
            tEnter = tMin;
            normal[axis] = side;
            return true;
        }

        // ---- trigger messages --------------------------------------------------------------------

        static void StepTriggers()
        {
            // A collider scaled to nothing has no shape, so it touches nothing.
            var live = new List<Collider>();
            var bounds = new List<Bounds>();
            foreach (Collider c in LiveColliders())
            {
                Bounds b = c.bounds;
                if (b.size != Vector3.zero)
                {
                    live.Add(c);
                    bounds.Add(b);
                }
            }
            if (live.Count == 0 && s_Touching.Count == 0) return;
            Rigidbody[] bodies = live.Select(c => c.attachedRigidbody).ToArray();
            var now = new Dictionary<(int, int), (Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (bodies[i] == null && bodies[j] == null) continue;
                    if (bodies[i] != null && bodies[i] == bodies[j]) continue;
                    if (!bounds[i].Intersects(bounds[j])) continue;
                    now[Key(a, b)] = (a, b);
                }
            Dictionary<(int, int), (Collider a, Collider b)> before = s_Touching;
            s_Touching = now;
            foreach (var pair in now)
                Send(pair.Value.Item1, pair.Value.Item2, before.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter");
            // A pair that ends because a collider was disabled, deactivated or destroyed gets no
            // exit message, as in the engine.
            foreach (var pair in before)
                if (!now.ContainsKey(pair.Key) && pair.Value.a.Live && pair.Value.b.Live)
                    Send(pair.Value.a, pair.Value.b, "OnTriggerExit");
        }

        static (int, int) Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        static void Send(Collider a, Collider b, string message)
        {
            Tell(a, b, message);
            Tell(b, a, message);
        }

        // The collider's object and, when the collider belongs to a body on a parent, the body's
        // object hear about the other collider. Disabled scripts hear it too, as in the engine.
        static void Tell(Collider self, Collider other, string message)
        {
            if (!self.Live || !other.Live) return;
            GameObject go = self.gameObject;
            Rigidbody body = self.attachedRigidbody;
            var targets = new List<GameObject> { go };
            if (body != null && body.gameObject != go) targets.Add(body.gameObject);
            foreach (GameObject target in targets)
                foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
                    if (!mb.m_Destroyed && target.activeInHierarchy) Engine.CallMessage(mb, message, other);
        }
    }
}
