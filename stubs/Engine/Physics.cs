// Stand-in for the engine's physics (UnityEngine): box colliders, rigidbodies that fall and move
// by their velocity, raycasts against boxes, and OnTriggerEnter when a trigger's box starts to
// overlap another collider's. Boxes are axis-aligned; there is no collision response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool isTrigger;

        internal abstract void Box(out Vector3 min, out Vector3 max);
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void Box(out Vector3 min, out Vector3 max)
        {
            Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            s = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            Vector3 c = transform.TransformPoint(center);
            min = c - s;
            max = c + s;
        }
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// Step never applies it here, so bodies don't turn, unlike Unity.
        /// </summary>
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;

        public Vector3 position { get => transform.position; set => transform.position = value; }

        // A force over one physics step of 0.02 s.
        public void AddForce(float x, float y, float z) => velocity = velocity + new Vector3(x, y, z) * (0.02f / mass);
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray.origin, ray.direction, out hit);

        // The nearest box in front of the origin; boxes that hold the origin and triggers are not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
        {
            hit = default;
            float best = float.MaxValue;
            foreach (Collider c in Engine.Live<Collider>().Where(c => !c.isTrigger))
            {
                c.Box(out Vector3 min, out Vector3 max);
                float enter = float.MinValue, exit = float.MaxValue;
                for (int a = 0; a < 3; a++)
                {
                    if (Mathf.Abs(direction[a]) < 1e-6f)
                    {
                        if (origin[a] < min[a] || origin[a] > max[a]) exit = float.MinValue;
                        continue;
                    }
                    float t1 = (min[a] - origin[a]) / direction[a], t2 = (max[a] - origin[a]) / direction[a];
                    enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                    exit = Mathf.Min(exit, Mathf.Max(t1, t2));
                }
                if (enter <= exit && enter >= 0 && enter < best)
                {
                    best = enter;
                    hit = new RaycastHit { collider = c, point = origin + direction * enter, distance = enter };
                }
            }
            return hit.collider != null;
        }

        internal static void Step()
        {
            foreach (Rigidbody body in Engine.Live<Rigidbody>().Where(b => !b.isKinematic))
            {
                if (body.useGravity) body.velocity = body.velocity + gravity * Time.deltaTime;
                body.position = body.position + body.velocity * Time.deltaTime;
            }
            List<Collider> colliders = Engine.Live<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in colliders.Where(c => c.isTrigger))
                foreach (Collider other in colliders)
                {
                    // Any two colliders raise the call here; Unity needs a Rigidbody on one of
                    // them.
                    if (other.gameObject == trigger.gameObject || !Overlap(trigger, other)) continue;
                    now.Add((trigger, other));
                    if (touching.Contains((trigger, other)) || !trigger.gameObject.activeInHierarchy || !other.gameObject.activeInHierarchy) continue;
                    Engine.SendToObject(trigger.gameObject, "OnTriggerEnter", other);
                    Engine.SendToObject(other.gameObject, "OnTriggerEnter", trigger);
                }
            touching = now;
        }

        static bool Overlap(Collider a, Collider b)
        {
            a.Box(out Vector3 amin, out Vector3 amax);
            b.Box(out Vector3 bmin, out Vector3 bmax);
            for (int i = 0; i < 3; i++)
                if (amax[i] < bmin[i] || bmax[i] < amin[i]) return false;
            return true;
        }
    }
}
