// Stand-in for the Unity engine, not Unity's code: colliders as world-space boxes and spheres, and Rigidbody (no physics engine: no gravity or collisions).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        // Every collider made (AddComponent and Instantiate both construct), for the physics queries.
        internal static readonly List<Collider> s_All = new List<Collider>();

        public bool enabled = true;
        public bool isTrigger;

        public Collider()
        {
            s_All.Add(this);
        }

        // The Rigidbody on this object or the nearest parent that has one.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal virtual Shape WorldShape()
        {
            return Shape.Box(transform, Vector3.zero, Vector3.one);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Shape WorldShape()
        {
            return Shape.Box(transform, center, size);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Shape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            float scale = System.Math.Max(System.Math.Abs(s.x), System.Math.Max(System.Math.Abs(s.y), System.Math.Abs(s.z)));
            return Shape.Ball(transform.TransformPoint(center), radius * scale);
        }
    }

    // Taken as the box around the upright capsule.
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        internal override Shape WorldShape()
        {
            return Shape.Box(transform, center, new Vector3(2 * radius, System.Math.Max(height, 2 * radius), 2 * radius));
        }
    }

    // Taken as its mesh's bounds (a unit box when the mesh has none).
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        internal override Shape WorldShape()
        {
            Mesh mesh = sharedMesh;
            if (mesh == null || mesh.bounds.size == Vector3.zero) return base.WorldShape();
            return Shape.Box(transform, mesh.bounds.center, mesh.bounds.size);
        }
    }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeRotation = 112,
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5,
    }

    // Forces change the velocity; each fixed step a non-kinematic body moves by its horizontal velocity.
    // The vertical part is left out: with no collisions there is no ground to land on.
    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> s_All = new List<Rigidbody>();

        [System.NonSerialized] public Vector3 velocity;
        public float mass = 1f;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        public Rigidbody()
        {
            s_All.Add(this);
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float dt = Time.fixedDeltaTime;
            if (mode == ForceMode.Force) velocity += force * (dt / mass);
            else if (mode == ForceMode.Acceleration) velocity += force * dt;
            else if (mode == ForceMode.Impulse) velocity += force * (1f / mass);
            else velocity += force;
        }

        internal void Step(float dt)
        {
            if (isKinematic || (velocity.x == 0f && velocity.z == 0f)) return;
            transform.position += new Vector3(velocity.x, 0f, velocity.z) * dt;
        }
    }
}
