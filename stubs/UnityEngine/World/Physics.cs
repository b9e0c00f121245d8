// Stand-in for the Unity engine, not Unity's code: Physics queries (rays, lines, sphere casts, overlaps) against collider boxes and spheres, IgnoreCollision, and the fixed step's trigger messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;

        public Collider collider
        {
            get { return m_Collider; }
        }

        public Vector3 point
        {
            get { return m_Point; }
        }

        // As in Unity: the Rigidbody's transform when the collider has one, else the collider's.
        public Transform transform
        {
            get
            {
                Rigidbody body = m_Collider == null ? null : m_Collider.attachedRigidbody;
                return body != null ? body.transform : m_Collider == null ? null : m_Collider.transform;
            }
        }
    }

    public static class Physics
    {
        private static readonly HashSet<Pair> Ignored = new HashSet<Pair>();
        private static HashSet<Pair> s_Touching = new HashSet<Pair>();

        public static Vector3 gravity
        {
            get { return new Vector3(0f, -9.81f, 0f); }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, true, null, out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Cast(origin, direction, 0f, maxDistance, ~0, true, null, out hitInfo);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Linecast(start, end, out hitInfo, ~0);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            return Cast(start, end - start, 0f, (end - start).magnitude, layerMask, true, null, out hitInfo);
        }

        public static bool SphereCast(Ray ray, float radius, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, true, null, out hit);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            Shape ball = Shape.Ball(position, radius);
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Live())
            {
                if (!InMask(c, layerMask)) continue;
                Shape shape = c.WorldShape();
                if (ball.Overlaps(ref shape)) found.Add(c);
            }
            return found.ToArray();
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore) Ignored.Add(new Pair(collider1, collider2));
            else Ignored.Remove(new Pair(collider1, collider2));
        }

        // The nearest collider the ray (or a sphere of the radius moving along it) reaches within maxDistance;
        // as in Unity, colliders the start lies inside are not hit. skip: the body whose colliders are passed through.
        internal static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, bool hitTriggers, Rigidbody skip, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            if (direction == Vector3.zero) return false;
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Live())
            {
                if (!InMask(c, layerMask) || (c.isTrigger && !hitTriggers)) continue;
                if (skip != null && c.attachedRigidbody == skip) continue;
                float distance;
                if (c.WorldShape().Ray(origin, dir, radius, out distance) && distance <= best)
                {
                    best = distance;
                    hitInfo.m_Collider = c;
                    hitInfo.m_Point = origin + dir * distance;
                }
            }
            return hitInfo.m_Collider != null;
        }

        private static bool InMask(Collider c, int layerMask)
        {
            return (layerMask & (1 << c.gameObject.layer)) != 0;
        }

        private static List<Collider> Live()
        {
            List<Collider> live = new List<Collider>();
            foreach (Collider c in Present(Collider.s_All))
            {
                if (c.enabled) live.Add(c);
            }
            return live;
        }

        // The components of the list on active objects in the world (not prefab assets); destroyed ones leave the list.
        private static List<T> Present<T>(List<T> all) where T : Component
        {
            all.RemoveAll(c => c == null);
            return all.FindAll(c => c.gameObject.Live);
        }

        // After each fixed step (called by the frame loop): bodies move, particle sprays hit, then the trigger messages.
        // A pair counts when one of them is a trigger, at least one has a Rigidbody (not the same one) and the pair isn't ignored;
        // OnTriggerEnter the first step they overlap, OnTriggerStay the next ones, OnTriggerExit when they stop overlapping
        // or one of them is disabled, deactivated or destroyed. Each side's object (and its Rigidbody's object) gets the message.
        internal static void RunTriggers()
        {
            foreach (Rigidbody body in Present(Rigidbody.s_All)) body.Step(Time.fixedDeltaTime);
            foreach (ParticleSystem system in Present(ParticleSystem.s_All)) system.Step();

            Ignored.RemoveWhere(p => p.a == null || p.b == null);
            List<Collider> live = Live();
            Shape[] shapes = new Shape[live.Count];
            Rigidbody[] bodies = new Rigidbody[live.Count];
            for (int i = 0; i < live.Count; i++)
            {
                shapes[i] = live[i].WorldShape();
                bodies[i] = live[i].attachedRigidbody;
            }
            // Sweep along x: only shapes whose x ranges meet are tested.
            int[] order = new int[live.Count];
            for (int i = 0; i < order.Length; i++) order[i] = i;
            Array.Sort(order, (i, j) => shapes[i].MinX.CompareTo(shapes[j].MinX));
            HashSet<Pair> touching = new HashSet<Pair>();
            for (int n = 0; n < order.Length; n++)
            {
                int i = order[n];
                for (int m = n + 1; m < order.Length && shapes[order[m]].MinX < shapes[i].MaxX; m++)
                {
                    int j = order[m];
                    if ((!live[i].isTrigger && !live[j].isTrigger) || ReferenceEquals(bodies[i], bodies[j]) || !shapes[i].Overlaps(ref shapes[j])) continue;
                    Pair pair = new Pair(live[i], live[j]);
                    if (!Ignored.Contains(pair)) touching.Add(pair);
                }
            }
            HashSet<Pair> before = s_Touching;
            s_Touching = touching;
            foreach (Pair pair in touching) Send(pair, before.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (Pair pair in before)
            {
                if (!touching.Contains(pair)) Send(pair, "OnTriggerExit");
            }
        }

        private static void Send(Pair pair, string message)
        {
            Deliver(pair.a, message, pair.b);
            Deliver(pair.b, message, pair.a);
        }

        private static void Deliver(Collider c, string message, Collider other)
        {
            if (c == null || c.gameObject == null) return;
            c.gameObject.SendMessage(message, other);
            Rigidbody body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject) body.gameObject.SendMessage(message, other);
        }

        // An unordered pair of colliders, compared by reference.
        private struct Pair : IEquatable<Pair>
        {
            public readonly Collider a;
            public readonly Collider b;

            public Pair(Collider a, Collider b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(Pair other)
            {
                return (ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b)) || (ReferenceEquals(a, other.b) && ReferenceEquals(b, other.a));
            }

            public override bool Equals(object obj)
            {
                return obj is Pair && Equals((Pair)obj);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
            }
        }
    }

    // A collider's volume in world space: an axis-aligned box or a sphere.
    internal struct Shape
    {
        private bool m_Sphere;
        private Vector3 m_Center;
        private float m_Radius;
        private Vector3 m_Min;
        private Vector3 m_Max;

        // The box around a local box (center, size) turned and scaled by the transform.
        public static Shape Box(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 c = t.TransformPoint(center);
            Vector3 x = t.TransformPoint(center + new Vector3(size.x * 0.5f, 0f, 0f)) - c;
            Vector3 y = t.TransformPoint(center + new Vector3(0f, size.y * 0.5f, 0f)) - c;
            Vector3 z = t.TransformPoint(center + new Vector3(0f, 0f, size.z * 0.5f)) - c;
            Vector3 half = Abs(x) + Abs(y) + Abs(z);
            return new Shape { m_Min = c - half, m_Max = c + half };
        }

        public static Shape Ball(Vector3 center, float radius)
        {
            return new Shape { m_Sphere = true, m_Center = center, m_Radius = radius };
        }

        private Vector3 Closest(Vector3 p)
        {
            return Vector3.Max(m_Min, Vector3.Min(m_Max, p));
        }

        public float MinX
        {
            get { return m_Sphere ? m_Center.x - m_Radius : m_Min.x; }
        }

        public float MaxX
        {
            get { return m_Sphere ? m_Center.x + m_Radius : m_Max.x; }
        }

        public bool Overlaps(ref Shape o)
        {
            if (m_Sphere && o.m_Sphere) return (m_Center - o.m_Center).sqrMagnitude < (m_Radius + o.m_Radius) * (m_Radius + o.m_Radius);
            if (m_Sphere) return (o.Closest(m_Center) - m_Center).sqrMagnitude < m_Radius * m_Radius;
            if (o.m_Sphere) return o.Overlaps(ref this);
            return m_Min.x < o.m_Max.x && o.m_Min.x < m_Max.x && m_Min.y < o.m_Max.y && o.m_Min.y < m_Max.y && m_Min.z < o.m_Max.z && o.m_Min.z < m_Max.z;
        }

        // Where a ray (dir normalized) first meets the shape grown by radius; false when it misses or starts inside.
        public bool Ray(Vector3 origin, Vector3 dir, float radius, out float distance)
        {
            distance = 0f;
            if (m_Sphere)
            {
                float r = m_Radius + radius;
                Vector3 m = origin - m_Center;
                float b = Vector3.Dot(m, dir);
                float c = m.sqrMagnitude - r * r;
                if (c <= 0f || b > 0f || b * b - c < 0f) return false;
                distance = -b - (float)Math.Sqrt(b * b - c);
                return true;
            }
            Vector3 grow = new Vector3(radius, radius, radius);
            Vector3 lo = m_Min - grow, hi = m_Max + grow;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = Axis(origin, axis), d = Axis(dir, axis), l = Axis(lo, axis), h = Axis(hi, axis);
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < l || o > h) return false;
                    continue;
                }
                float t1 = (l - o) / d, t2 = (h - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return false;
            }
            if (near < 0f) return false;
            distance = near;
            return true;
        }

        private static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }

        private static float Axis(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }
    }
}
