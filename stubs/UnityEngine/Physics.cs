// Stand-in for the Unity engine's physics as far as picking and triggers go: box, sphere and
// capsule colliders, ray casts with layer masks, and trigger enter/exit messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // World shape as a segment swept by a radius (a box is approximated by it for overlaps).
        internal virtual void Segment(out Vector3 a, out Vector3 b, out float r) { a = b = transform.position; r = 0; }

        /// <summary>
        /// A ray that starts inside the collider hits it here at distance 0, because the box test
        /// clamps its entry to 0 and HitCapsule returns true when the origin is already within r.
        /// Unity's ray casts do not detect a collider that contains the ray's origin.
        /// </summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float d;
            if (!enabled || !Hit(ray, out d) || d > maxDistance) return false;
            hitInfo = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d) };
            return true;
        }

        internal virtual bool Hit(Ray ray, out float distance)
        {
            Vector3 a, b; float r;
            Segment(out a, out b, out r);
            return Physics.HitCapsule(ray, a, b, r, out distance);
        }
        internal static float MaxAbs(Vector3 v) { return Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z))); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override bool Hit(Ray ray, out float distance)
        {
            distance = 0;
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float tMin = 0, tMax = float.MaxValue;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-8f) { if (Math.Abs(oo[i]) > hs[i]) return false; continue; }
                float t1 = (-hs[i] - oo[i]) / dd[i], t2 = (hs[i] - oo[i]) / dd[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2)); tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) return false;
            }
            distance = (transform.TransformPoint(o + center + d * tMin) - ray.origin).magnitude;
            return true;
        }
        internal override void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            Vector3 c = transform.TransformPoint(center);
            Vector3 axis = s.x >= s.y && s.x >= s.z ? transform.right * Math.Max(0, s.x - Math.Max(s.y, s.z))
                : s.y >= s.z ? transform.up * Math.Max(0, s.y - Math.Max(s.x, s.z)) : transform.forward * Math.Max(0, s.z - Math.Max(s.x, s.y));
            var sorted = new[] { Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z) }.OrderBy(x => x).ToArray();
            a = c - axis; b = c + axis; r = sorted[1];
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override void Segment(out Vector3 a, out Vector3 b, out float r) { a = b = transform.TransformPoint(center); r = radius * MaxAbs(transform.lossyScale); }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;
        public int direction { get; set; } = 1;
        internal override void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 axis = direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward;
            r = radius * MaxAbs(transform.lossyScale);
            Vector3 c = transform.TransformPoint(center);
            float half = Math.Max(0, height * MaxAbs(transform.lossyScale) / 2 - r);
            Vector3 w = transform.TransformDirection(axis) * half;
            a = c - w; b = c + w;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        static IEnumerable<Collider> Colliders()
        {
            return Host.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in Colliders())
            {
                RaycastHit h;
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.Raycast(ray, out h, maxDistance)) continue;
                if (!found || h.distance < hitInfo.distance) { hitInfo = h; found = true; }
            }
            return found;
        }
        /// <summary>
        /// Hits come back sorted nearest first in this stub, while Unity does not guarantee any
        /// order for RaycastAll.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders())
            {
                RaycastHit h;
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out h, maxDistance)) hits.Add(h);
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool Overlap(Collider c, Vector3 a, Vector3 b, float r)
        {
            Vector3 ca, cb; float cr;
            c.Segment(out ca, out cb, out cr);
            return SegmentDistance(a, b, ca, cb) <= r + cr;
        }

        // Sends OnTriggerEnter / OnTriggerExit to both sides when a trigger starts or stops overlapping a collider.
        internal static void UpdateTriggers()
        {
            // Pairs are found here without needing a Rigidbody on either side and without checking
            // the layer collision matrix, and no OnTriggerStay is ever sent. Unity sends trigger
            // messages only when one side has a Rigidbody and the two layers may collide, and it
            // also sends OnTriggerStay.
            List<Collider> all = Colliders().ToList();
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (Collider t in all.Where(c => c.isTrigger))
            {
                Vector3 a, b; float r;
                t.Segment(out a, out b, out r);
                foreach (Collider o in all)
                    if (o.gameObject != t.gameObject && !(o.isTrigger && o.GetInstanceID() < t.GetInstanceID()) && Overlap(o, a, b, r))
                        now.Add(new KeyValuePair<Collider, Collider>(t, o));
            }
            foreach (var p in now.Where(p => !touching.Contains(p)).ToList()) { touching.Add(p); Send(p, "OnTriggerEnter"); }
            foreach (var p in touching.Where(p => !now.Contains(p)).ToList())
            {
                touching.Remove(p);
                if (!p.Key.destroyed && !p.Value.destroyed && p.Key.enabled && p.Value.enabled && p.Key.gameObject.activeInHierarchy && p.Value.gameObject.activeInHierarchy) Send(p, "OnTriggerExit");
            }
        }
        static void Send(KeyValuePair<Collider, Collider> p, string message)
        {
            p.Key.gameObject.SendMessage(message, p.Value, SendMessageOptions.DontRequireReceiver);
            if (!p.Value.destroyed) p.Value.gameObject.SendMessage(message, p.Key, SendMessageOptions.DontRequireReceiver);
        }

        static float SegmentDistance(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r), s, t;
            if (a < 1e-8f && e < 1e-8f) return r.magnitude;
            if (a < 1e-8f) { s = 0; t = Mathf.Clamp01(f / e); }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e < 1e-8f) { t = 0; s = Mathf.Clamp01(-c / a); }
                else
                {
                    float b = Vector3.Dot(d1, d2), den = a * e - b * b;
                    s = den > 1e-8f ? Mathf.Clamp01((b * f - c * e) / den) : 0;
                    t = (b * s + f) / e;
                    if (t < 0) { t = 0; s = Mathf.Clamp01(-c / a); } else if (t > 1) { t = 1; s = Mathf.Clamp01((b - c) / a); }
                }
            }
            return ((p1 + d1 * s) - (p2 + d2 * t)).magnitude;
        }

        // First distance along the ray at which it comes within r of segment a-b.
        internal static bool HitCapsule(Ray ray, Vector3 a, Vector3 b, float r, out float distance)
        {
            distance = 0;
            Func<float, float> dist = t => SegmentDistance(ray.GetPoint(t), ray.GetPoint(t), a, b);
            float far = (a - ray.origin).magnitude + (b - a).magnitude + r + 1;
            float lo = 0, hi = far;
            for (int i = 0; i < 60; i++)
            {
                float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
                if (dist(m1) < dist(m2)) hi = m2; else lo = m1;
            }
            float tc = (lo + hi) / 2;
            if (dist(tc) > r) return false;
            if (dist(0) <= r) return true;
            lo = 0; hi = tc;
            for (int i = 0; i < 50; i++) { float m = (lo + hi) / 2; if (dist(m) <= r) hi = m; else lo = m; }
            distance = hi;
            return true;
        }
    }
}
