// Stand-in for Unity's physics and camera: each enabled collider is an axis-aligned box from its
// size and the object's scale; a Rigidbody moves by its velocity; Camera is a perspective
// projection from its transform and fieldOfView.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        /// <summary>The box's size before the object's scale (the stand-in's own).</summary>
        public Vector3 size = Vector3.one;

        internal Vector3 Min => transform.position - Half;
        internal Vector3 Max => transform.position + Half;
        Vector3 Half => new Vector3(Math.Abs(size.x * transform.localScale.x), Math.Abs(size.y * transform.localScale.y),
            Math.Abs(size.z * transform.localScale.z)) / 2;
    }

    public class BoxCollider : Collider { }
    public class CapsuleCollider : Collider { }
    public class SphereCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public class Collision
    {
        public Collision(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
    }

    public static class Physics
    {
        static IEnumerable<Collider> Colliders(GameObject go) => go.components.OfType<Collider>().Where(c => c.enabled);

        /// <summary>The nearest hit within maxDistance on a collider of an object in layerMask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            foreach (var go in Engine.Solid())
            {
                if ((layerMask & (1 << go.layer)) == 0) continue;
                foreach (var c in Colliders(go))
                    if (Enter(ray, c.Min, c.Max, out var t) && t <= best)
                    {
                        best = t;
                        found = true;
                        hitInfo = new RaycastHit { transform = go.transform };
                    }
            }
            return found;
        }

        /// <summary>Where the ray enters the box (slab method), if it does.</summary>
        static bool Enter(Ray ray, Vector3 min, Vector3 max, out float t)
        {
            float near = 0, far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) { t = 0; return false; }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            t = near;
            return near <= far;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 aMin = a.Min, aMax = a.Max, bMin = b.Min, bMax = b.Max;
            return aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y && aMin.z < bMax.z && bMin.z < aMax.z;
        }

        /// <summary>
        /// Moves each Rigidbody by its velocity, then sends OnCollisionEnter, Stay and Exit to both
        /// objects of each pair whose colliders overlap and of which one has a Rigidbody.
        /// </summary>
        internal static void Step()
        {
            var solid = Engine.Solid().Select(go => (go, body: go.GetComponent<Rigidbody>(), colliders: Colliders(go).ToList())).ToList();
            foreach (var o in solid)
                if (o.body != null) o.go.transform.position += o.body.velocity * Time.deltaTime;
            var now = new HashSet<(GameObject, GameObject)>();
            for (int i = 0; i < solid.Count; i++)
                for (int j = i + 1; j < solid.Count; j++)
                {
                    var (a, b) = (solid[i], solid[j]);
                    if (a.body == null && b.body == null) continue;
                    if (a.colliders.Any(ca => b.colliders.Any(cb => Overlap(ca, cb)))) now.Add((a.go, b.go));
                }
            Engine.Contacts(now);
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>The camera tagged "MainCamera".</summary>
        public static Camera main => Engine.Solid().Where(go => go.tag == "MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        float TanHalf => MathF.Tan(fieldOfView * MathF.PI / 360);
        float Aspect => (float)Screen.width / Screen.height;

        /// <summary>Pixels, and z the distance along the view.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((p.x / (p.z * TanHalf * Aspect) + 1) / 2 * Screen.width, (p.y / (p.z * TanHalf) + 1) / 2 * Screen.height, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var local = new Vector3((position.x / Screen.width * 2 - 1) * position.z * TanHalf * Aspect,
                (position.y / Screen.height * 2 - 1) * position.z * TanHalf, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(transform.position, ScreenToWorldPoint(new Vector3(position.x, position.y, 1)) - transform.position);
    }
}
