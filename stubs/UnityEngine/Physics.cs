// Stand-in for the engine's physics: no solver. Rigidbodies move by their velocity each fixed step;
// sphere colliders overlap into trigger and collision messages; rays and sphere casts hit spheres.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only sphere colliders have a size here, since every other collider is a point at its
    /// transform, and contacts give trigger enter, stay and exit messages but only the enter
    /// message for collisions.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f;
        public bool useGravity = true, isKinematic;

        public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }

        /// <summary>Pushes away from the point, less with distance, none beyond the radius.</summary>
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0f)
        {
            // upwardsModifier is ignored, and the change goes straight into velocity as an
            // impulse, whereas Unity's default ForceMode.Force scales it by the fixed time step.
            Vector3 away = transform.position - position;
            float distance = away.magnitude;
            if (radius > 0f && distance > radius) return;
            float scale = radius > 0f ? 1f - distance / radius : 1f;
            Vector3 dir = distance > 0f ? away / distance : Vector3.up;
            velocity += dir * force * scale / mass;
        }

        internal void Move(float dt)
        {
            // useGravity is never read, so bodies don't fall here, whereas Unity applies gravity
            // to non-kinematic bodies with useGravity set.
            if (isKinematic) return;
            transform.position += velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 0f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        internal virtual Vector3 WorldCenter { get { return transform.position; } }
        internal virtual float WorldRadius { get { return 0f; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal override float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;
        public GameObject gameObject { get { return transform.gameObject; } }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : rigidbody != null ? rigidbody.transform : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        static readonly HashSet<(int, int)> s_IgnoredLayers = new HashSet<(int, int)>();

        internal static void Reset() { s_Touching.Clear(); s_IgnoredLayers.Clear(); }

        /// <summary>The project's collision matrix: colliders on these two layers pass through each other.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { s_IgnoredLayers.Add((layer1, layer2)); s_IgnoredLayers.Add((layer2, layer1)); }
            else { s_IgnoredLayers.Remove((layer1, layer2)); s_IgnoredLayers.Remove((layer2, layer1)); }
        }

        static List<Collider> Live()
        {
            return Engine.SceneObjects().OfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
        }

        internal static void Step(float dt)
        {
            foreach (var rb in Engine.SceneObjects().OfType<Rigidbody>().ToList())
                if (rb.gameObject.activeInHierarchy) rb.Move(dt);

            var colliders = Live();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            var centers = colliders.Select(c => c.WorldCenter).ToList();
            var radii = colliders.Select(c => c.WorldRadius).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra == null && rb == null || ra != null && ra == rb) continue;
                    if (s_IgnoredLayers.Contains((colliders[i].gameObject.layer, colliders[j].gameObject.layer))) continue;
                    if ((centers[i] - centers[j]).magnitude <= radii[i] + radii[j]) now.Add((colliders[i], colliders[j]));
                }
            foreach (var pair in now)
            {
                Collider a = pair.Item1, b = pair.Item2;
                if (a == null || b == null) continue;
                bool entered = !s_Touching.Contains(pair);
                if (a.isTrigger || b.isTrigger)
                {
                    string msg = entered ? "OnTriggerEnter" : "OnTriggerStay";
                    Notify(a, msg, b); Notify(b, msg, a);
                }
                else if (entered)
                {
                    // No OnCollisionStay or OnCollisionExit is ever sent here, unlike Unity.
                    Notify(a, "OnCollisionEnter", MakeCollision(a, b));
                    Notify(b, "OnCollisionEnter", MakeCollision(b, a));
                }
            }
            foreach (var pair in s_Touching)
                if (!now.Contains(pair) && pair.Item1 != null && pair.Item2 != null && (pair.Item1.isTrigger || pair.Item2.isTrigger))
                {
                    Notify(pair.Item1, "OnTriggerExit", pair.Item2); Notify(pair.Item2, "OnTriggerExit", pair.Item1);
                }
            s_Touching.Clear();
            s_Touching.UnionWith(now);
        }

        static Collision MakeCollision(Collider self, Collider other)
        {
            Vector3 toOther = other.WorldCenter - self.WorldCenter;
            Vector3 n = toOther.sqrMagnitude > 0f ? toOther.normalized : Vector3.up;
            Vector3 point = self.WorldCenter + n * Mathf.Min(self.WorldRadius, toOther.magnitude);
            return new Collision
            {
                collider = other,
                contacts = new[] { new ContactPoint { point = point, normal = -n } },
            };
        }

        static void Notify(Collider self, string message, object arg)
        {
            if (self == null || !self.gameObject.activeInHierarchy) return;
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
                foreach (var b in Engine.Behaviours(go).ToList()) Engine.Send(b, message, arg);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(origin, direction, out _, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return SphereCast(origin, 0f, direction, out hit, distance, layerMask);
        }
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return SphereCast(ray.origin, 0f, ray.direction, out hit, distance, layerMask);
        }

        /// <summary>The nearest collider the swept sphere meets; one holding the origin is not hit.</summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hit = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0f) return false;
            float best = float.MaxValue;
            foreach (var c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 center = c.WorldCenter;
                float r = c.WorldRadius + radius;
                Vector3 oc = origin - center;
                if (oc.magnitude < c.WorldRadius) continue;
                float b = Vector3.Dot(oc, dir), q = oc.sqrMagnitude - r * r;
                float disc = b * b - q;
                if (disc < 0f) continue;
                float t = -b - Mathf.Sqrt(disc);
                // A collider that the cast sphere already overlaps at the start, but whose own
                // sphere doesn't hold the origin, is hit here at distance 0, whereas Unity's
                // SphereCast skips colliders the sphere overlaps at the start.
                if (t < 0f) t = 0f;
                if (-b + Mathf.Sqrt(disc) < 0f || t > distance || t >= best) continue;
                best = t;
                Vector3 at = origin + dir * t;
                Vector3 n = (at - center).normalized;
                hit = new RaycastHit { distance = t, collider = c, normal = n, point = center + n * c.WorldRadius };
            }
            return best < float.MaxValue;
        }
    }
}
