// Stand-in for Unity's physics (UnityEngine): axis-aligned boxes around each collider's position,
// rotation and scale ignored. Raycasts, gravity and forces, movement that stops at solid colliders,
// bodies pushed out of solid colliders, and the collision and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only two of Unity's four force modes exist here; Acceleration and Impulse are absent.
    /// </summary>
    public enum ForceMode { Force, VelocityChange }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial(string name) { this.name = name; }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        /// <summary>
        /// The material is stored, but no friction or bounce is applied from it, unlike in Unity's
        /// solver.
        /// </summary>
        public PhysicMaterial material;

        internal abstract Vector3 HalfSize { get; }
        internal abstract Vector3 Center { get; }
        internal Vector3 Min => transform.position + Center - HalfSize;
        internal Vector3 Max => transform.position + Center + HalfSize;
        internal bool Live => !destroyed && gameObject.activeInHierarchy;
        internal Rigidbody Body => gameObject.GetComponent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 HalfSize => size / 2;
        internal override Vector3 Center => center;
    }

    /// <summary>A box of 2 radius across and height tall (at least 2 radius), along y.</summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        internal override Vector3 HalfSize => new Vector3(radius, Math.Max(height / 2, radius), radius);
        internal override Vector3 Center => center;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool isKinematic;
        public bool useGravity = true;

        public void AddForce(float x, float y, float z) => AddForce(x, y, z, ForceMode.Force);

        /// <summary>
        /// The velocity changes at once, during the call. Unity instead gathers forces and applies
        /// them in its next simulation step.
        /// </summary>
        public void AddForce(float x, float y, float z, ForceMode mode)
        {
            if (isKinematic) return;
            Vector3 force = new Vector3(x, y, z);
            velocity += mode == ForceMode.Force ? force / mass * Time.deltaTime : force;
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Transform transform { get; internal set; }
        public GameObject gameObject => transform.gameObject;
        public Vector3 relativeVelocity { get; internal set; }
    }

    /// <summary>
    /// Only distance and collider are filled in; Unity's hit point, normal and other fields are
    /// absent.
    /// </summary>
    public struct RaycastHit
    {
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 origin { get; }
        public Vector3 direction { get; }
    }

    public static class Physics
    {
        const float Gravity = -9.81f;
        const float Eps = 1e-4f;
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();

        internal static void Clear()
        {
            contacts.Clear();
            triggers.Clear();
        }

        public static bool Raycast(Ray ray, float maxDistance) => Raycast(ray.origin, ray.direction, out _, maxDistance);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(origin, direction, out _, maxDistance);

        /// <summary>The nearest solid collider of an active object that the ray enters
        /// within maxDistance; one that contains the origin is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = float.MaxValue;
            foreach (Collider c in Engine.colliders)
            {
                // Trigger colliders are always skipped, while Unity lets raycasts hit triggers by
                // default (queriesHitTriggers). There are no layer masks either.
                if (c.isTrigger || !c.Live) continue;
                Vector3 min = c.Min, max = c.Max;
                if (Inside(origin, min, max)) continue;
                float enter = 0, exit = maxDistance;
                bool miss = false;
                for (int a = 0; a < 3 && !miss; a++)
                {
                    if (Math.Abs(dir[a]) < 1e-7f)
                    {
                        miss = origin[a] < min[a] - Eps || origin[a] > max[a] + Eps;
                        continue;
                    }
                    float t1 = (min[a] - origin[a]) / dir[a], t2 = (max[a] - origin[a]) / dir[a];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                    miss = exit - enter < 1e-6f;
                }
                if (miss || enter >= best) continue;
                best = enter;
                hitInfo = new RaycastHit { distance = enter, collider = c };
            }
            return !(hitInfo.collider is null);
        }

        static bool Inside(Vector3 p, Vector3 min, Vector3 max)
        {
            for (int a = 0; a < 3; a++)
                if (p[a] <= min[a] + Eps || p[a] >= max[a] - Eps) return false;
            return true;
        }

        static bool Overlap(Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB, int skipAxis = -1)
        {
            for (int a = 0; a < 3; a++)
                if (a != skipAxis && (maxA[a] - minB[a] <= Eps || maxB[a] - minA[a] <= Eps)) return false;
            return true;
        }

        /// <summary>One fixed step: bodies move, then the collision and trigger messages go out.</summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            Dictionary<(Collider, Collider), Vector3> touching = new Dictionary<(Collider, Collider), Vector3>();
            foreach (Rigidbody body in Engine.bodies.ToArray())
            {
                if (body.isKinematic || body.destroyed || !body.gameObject.activeInHierarchy) continue;
                if (body.useGravity) body.velocity.y += Gravity * dt;
                Collider[] own = body.gameObject.components.OfType<Collider>().Where(c => c.Live && !c.isTrigger).ToArray();
                PushOut(body, own);
                for (int axis = 0; axis < 3; axis++)
                    Move(body, own, axis, body.velocity[axis] * dt, touching);
            }
            Dispatch(ref contacts, touching.Keys, (pair, message) =>
            {
                Vector3 relative = touching.TryGetValue(pair, out Vector3 v) ? v : Vector3.zero;
                Engine.Send(pair.Item1.gameObject, message, Hit(pair.Item2, relative));
                Engine.Send(pair.Item2.gameObject, message, Hit(pair.Item1, relative));
            }, "OnCollision");

            HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();
            Collider[] live = Engine.colliders.Where(c => c.Live).ToArray();
            foreach (Collider a in Engine.bodies.SelectMany(b => b.gameObject.components.OfType<Collider>()).Where(c => c.Live))
                foreach (Collider b in live)
                    if (b.gameObject != a.gameObject && (a.isTrigger || b.isTrigger) && Overlap(a.Min, a.Max, b.Min, b.Max))
                        overlapping.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
            Dispatch(ref triggers, overlapping, (pair, message) =>
            {
                Engine.Send(pair.Item1.gameObject, message, pair.Item2);
                Engine.Send(pair.Item2.gameObject, message, pair.Item1);
            }, "OnTrigger");
        }

        /// <summary>Enter for new pairs, Stay for kept ones, Exit for pairs gone whose objects remain.</summary>
        static void Dispatch(ref HashSet<(Collider, Collider)> last, IEnumerable<(Collider, Collider)> now,
            Action<(Collider, Collider), string> send, string prefix)
        {
            HashSet<(Collider, Collider)> current = new HashSet<(Collider, Collider)>(now);
            HashSet<(Collider, Collider)> before = last;
            last = current;
            foreach (var pair in current) send(pair, prefix + (before.Contains(pair) ? "Stay" : "Enter"));
            foreach (var pair in before.Where(p => !current.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed))
                send(pair, prefix + "Exit");
        }

        static Collision Hit(Collider other, Vector3 relative)
        {
            Rigidbody body = other.Body;
            return new Collision { collider = other, rigidbody = body, transform = body?.transform ?? other.transform, relativeVelocity = relative };
        }

        /// <summary>Moves the body out of each solid collider it overlaps, along the axis of least
        /// overlap, and zeroes its velocity along that axis when it points inward.</summary>
        static void PushOut(Rigidbody body, Collider[] own)
        {
            foreach (Collider mine in own)
                foreach (Collider other in Engine.colliders)
                {
                    if (other.isTrigger || other.gameObject == body.gameObject || !other.Live) continue;
                    Vector3 min = mine.Min, max = mine.Max, oMin = other.Min, oMax = other.Max;
                    if (!Overlap(min, max, oMin, oMax)) continue;
                    int axis = 0;
                    float push = float.MaxValue;
                    for (int a = 0; a < 3; a++)
                    {
                        if (oMax[a] - min[a] < Math.Abs(push)) { axis = a; push = oMax[a] - min[a]; }
                        if (max[a] - oMin[a] < Math.Abs(push)) { axis = a; push = oMin[a] - max[a]; }
                    }
                    Vector3 step = Vector3.zero, v = body.velocity;
                    step[axis] = push;
                    body.transform.position += step;
                    if (v[axis] * push < 0) v[axis] = 0;
                    body.velocity = v;
                }
        }

        /// <summary>Moves the body along one axis, stopping at the first solid collider in the way.</summary>
        static void Move(Rigidbody body, Collider[] own, int axis, float distance, Dictionary<(Collider, Collider), Vector3> touching)
        {
            if (distance == 0) return;
            float allowed = Math.Abs(distance);
            List<(Collider, Collider)> hits = new List<(Collider, Collider)>();
            foreach (Collider mine in own)
            {
                Vector3 min = mine.Min, max = mine.Max;
                foreach (Collider other in Engine.colliders)
                {
                    if (other.isTrigger || other.gameObject == body.gameObject || !other.Live) continue;
                    Vector3 oMin = other.Min, oMax = other.Max;
                    if (Overlap(min, max, oMin, oMax) || !Overlap(min, max, oMin, oMax, axis)) continue;
                    float gap = distance > 0 ? oMin[axis] - max[axis] : min[axis] - oMax[axis];
                    if (gap < -Eps || gap > allowed + 1e-6f) continue;
                    gap = Math.Max(gap, 0);
                    if (gap < allowed - 1e-6f) { allowed = gap; hits.Clear(); }
                    hits.Add((mine, other));
                }
            }
            Vector3 step = Vector3.zero;
            step[axis] = Math.Sign(distance) * allowed;
            body.transform.position += step;
            if (hits.Count == 0) return;
            foreach (var pair in hits)
                touching[pair] = body.velocity - (pair.Item2.Body?.velocity ?? Vector3.zero);
            Vector3 v = body.velocity;
            v[axis] = 0;
            body.velocity = v;
        }
    }
}
