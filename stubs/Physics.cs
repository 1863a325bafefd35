// Stand-in for Unity's physics: sphere and box colliders (world axis-aligned, centred on their
// object, scaled by its localScale), rigidbodies moved by velocity and gravity, enter messages for
// newly overlapping pairs, and raycasts with layer masks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Impulse }

    public class Collider : Component
    {
        public bool isTrigger;
        internal Vector3 center => transform.position;
        /// <summary>
        /// Colliders use the object's localScale and position, while Unity uses the world (lossy)
        /// scale and adds the collider's own center offset.
        /// </summary>
        internal Vector3 scale => transform.localScale;
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        internal float worldRadius => radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
        internal Vector3 half => new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), Math.Abs(size.z * scale.z)) * 0.5f;
        internal Vector3 Closest(Vector3 p)
        {
            Vector3 c = center, h = half;
            return new Vector3(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y), Mathf.Clamp(p.z, c.z - h.z, c.z + h.z));
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity = true;
        public float mass = 1;
        public Vector3 velocity;
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force / mass;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 point { get; internal set; }
        internal float distance;
    }

    public class Physics
    {
        internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static T[] Active<T>() => Host.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Active<Rigidbody>())
            {
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += new Vector3(0, -9.81f * dt, 0);
                // Overlapping bodies are not pushed apart here, unlike Unity, which resolves
                // collisions between solid colliders.
                rb.transform.position += rb.velocity * dt;
            }
            Collider[] all = Active<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if (all[i].gameObject != all[j].gameObject && Overlap(all[i], all[j])) now.Add((all[i], all[j]));
            foreach (var (a, b) in now)
            {
                if (contacts.Contains((a, b)) || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
                // Messages go to any newly overlapping pair, while Unity sends them only when at
                // least one of the two has a Rigidbody, and sends OnCollisionEnter only for two
                // non-trigger colliders where one body is non-kinematic.
                bool trigger = a.isTrigger || b.isTrigger;
                Notify(a, b, trigger);
                Notify(b, a, trigger);
            }
            contacts = now;
        }

        static void Notify(Collider self, Collider other, bool trigger)
        {
            foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (Host.Live(b))
                {
                    if (trigger) Host.Call(b, "OnTriggerEnter", other);
                    else Host.Call(b, "OnCollisionEnter", new Collision { gameObject = other.gameObject });
                }
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa && b is SphereCollider sb) return Vector3.Distance(sa.center, sb.center) < sa.worldRadius + sb.worldRadius;
            if (a is BoxCollider ba && b is BoxCollider bb)
            {
                Vector3 d = ba.center - bb.center, h = ba.half + bb.half;
                return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y && Math.Abs(d.z) < h.z;
            }
            SphereCollider s = a as SphereCollider ?? (SphereCollider)b;
            BoxCollider box = a as BoxCollider ?? (BoxCollider)b;
            return Vector3.Distance(box.Closest(s.center), s.center) < s.worldRadius;
        }

        /// <summary>
        /// A missing mask becomes -1, which hits every layer, while Unity's default mask skips the
        /// Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, -1);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) => Raycast(origin, direction, out hitInfo, maxDistance, -1);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            hitInfo.distance = float.PositiveInfinity;
            Vector3 d = direction.normalized;
            foreach (Collider c in Active<Collider>())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                RaycastHit hit;
                if (Hit(c, origin, d, out hit) && hit.distance <= maxDistance && hit.distance < hitInfo.distance) hitInfo = hit;
            }
            return hitInfo.collider != null;
        }

        static bool Hit(Collider c, Vector3 o, Vector3 d, out RaycastHit hit)
        {
            hit = new RaycastHit { collider = c };
            if (c is SphereCollider s)
            {
                Vector3 m = o - s.center;
                float r = s.worldRadius, b = Vector3.Dot(m, d), q = Vector3.Dot(m, m) - r * r;
                if (q <= 0 || b > 0 || b * b - q < 0) return false;
                hit.distance = -b - (float)Math.Sqrt(b * b - q);
                hit.point = o + d * hit.distance;
                hit.normal = (hit.point - s.center).normalized;
                return true;
            }
            var box = (BoxCollider)c;
            Vector3 lo = box.center - box.half, hi = box.center + box.half;
            float[] oa = { o.x, o.y, o.z }, da = { d.x, d.y, d.z }, la = { lo.x, lo.y, lo.z }, ha = { hi.x, hi.y, hi.z };
            if (oa.Select((v, i) => v > la[i] && v < ha[i]).All(x => x)) return false;
            float tmin = 0, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(da[i]) < 1e-8f) { if (oa[i] < la[i] || oa[i] > ha[i]) return false; continue; }
                float t1 = (la[i] - oa[i]) / da[i], t2 = (ha[i] - oa[i]) / da[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) { tmin = t1; axis = i; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (axis < 0) return false;
            float[] n = new float[3];
            n[axis] = da[axis] > 0 ? -1 : 1;
            hit.distance = tmin;
            hit.point = o + d * tmin;
            hit.normal = new Vector3(n[0], n[1], n[2]);
            return true;
        }
    }
}
