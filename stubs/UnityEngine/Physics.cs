// Stand-in for the Unity engine: colliders as axis-aligned boxes, trigger and collision
// messages, rigidbody velocity, overlap and ray queries, layers. No gravity, no response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalSize => Vector3.one;

        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy && !gameObject.isPrefab;

        internal void GetBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.TransformPoint(LocalCenter);
            Vector3 s = Vector3.Scale(transform.lossyScale, LocalSize);
            Vector3 e = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2;
            min = c - e;
            max = c + e;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2;
        internal override Vector3 LocalCenter => center;
        /// <summary>
        /// With no direction setting, the capsule's long side is always y, which is the axis Unity
        /// uses by default but lets one change.
        /// </summary>
        internal override Vector3 LocalSize => new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
    }

    public class Collision
    {
        public Collision(Collider collider) { this.collider = collider; }
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public static class LayerMask
    {
        static readonly string[] names = new string[32];

        static LayerMask() => ResetNames();

        static void ResetNames()
        {
            Array.Clear(names);
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
        }

        /// <summary>The project's settings: the host names the user layers 8 to 31.</summary>
        public static void SetLayerName(int layer, string name) => names[layer] = name;

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);

        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | (1 << l));
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() => touching = new HashSet<(Collider, Collider)>();

        static List<Collider> LiveColliders() =>
            Engine.FindComponents<Collider>().Where(c => c.Live).ToList();

        /// <summary>Moves bodies and agents, then sends the messages of overlaps that began or ended.</summary>
        internal static void Step(float dt)
        {
            foreach (var rb in Engine.FindComponents<Rigidbody>())
                if (!rb.isKinematic && rb.velocity != Vector3.zero) rb.transform.position += rb.velocity * dt;
            foreach (var agent in Engine.FindComponents<AI.NavMeshAgent>()) agent.Step(dt);

            var colliders = LiveColliders();
            var now = new HashSet<(Collider, Collider)>();
            var began = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                colliders[i].GetBounds(out var minA, out var maxA);
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i]; var b = colliders[j];
                    if (Root(a) == Root(b)) continue;
                    b.GetBounds(out var minB, out var maxB);
                    if (minA.x < maxB.x && minB.x < maxA.x && minA.y < maxB.y && minB.y < maxA.y && minA.z < maxB.z && minB.z < maxA.z)
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b))) began.Add((a, b));
                    }
                }
            }
            var ended = touching.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live).ToList();
            touching = now;
            foreach (var (a, b) in began)
            {
                if (!a.Live || !b.Live) continue;
                // Enter messages go out whether or not either side has a Rigidbody, while Unity
                // sends trigger messages only when at least one side has one and collision
                // messages only when one side has a non-kinematic one.
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a.gameObject, "OnTriggerEnter", b);
                    Send(b.gameObject, "OnTriggerEnter", a);
                }
                else
                {
                    Send(a.gameObject, "OnCollisionEnter", new Collision(b));
                    Send(b.gameObject, "OnCollisionEnter", new Collision(a));
                }
            }
            foreach (var (a, b) in ended)
            {
                // Only pairs with a trigger get an exit message, so no OnCollisionExit is sent and
                // no Stay messages are sent at all, unlike Unity.
                if (!(a.isTrigger || b.isTrigger)) continue;
                Send(a.gameObject, "OnTriggerExit", b);
                Send(b.gameObject, "OnTriggerExit", a);
            }
        }

        static Transform Root(Collider c)
        {
            var t = c.transform;
            while (t.parent != null) t = t.parent;
            return t;
        }

        static void Send(GameObject go, string message, object argument)
        {
            if (!go) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) Engine.Call(mb, message, argument);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            LiveColliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0).Where(c =>
            {
                c.GetBounds(out var min, out var max);
                var closest = new Vector3(Math.Clamp(position.x, min.x, max.x), Math.Clamp(position.y, min.y, max.y), Math.Clamp(position.z, min.z, max.z));
                return (closest - position).sqrMagnitude <= radius * radius;
            }).ToArray();

        /// <summary>The nearest box the ray meets; boxes the ray starts in are not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float best = float.MaxValue;
            foreach (var c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) continue;
                c.GetBounds(out var min, out var max);
                float enter = float.MinValue, exit = float.MaxValue;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                    float v = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                    float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                    float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                    if (Math.Abs(v) < 1e-8f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / v, t2 = (hi - o) / v;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (miss || enter > exit || enter < 0 || enter > maxDistance || enter >= best) continue;
                best = enter;
                hitInfo = new RaycastHit { collider = c, point = origin + d * enter, distance = enter };
            }
            return best < float.MaxValue;
        }
    }
}
