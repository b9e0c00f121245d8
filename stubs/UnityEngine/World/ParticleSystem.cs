// Stand-in for the Unity engine, not Unity's code: ParticleSystem without particles: while it plays, its spray is a short ray
// along its forward each fixed step, and the first collider it reaches counts as one particle collision.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct ParticleCollisionEvent
    {
    }

    public class ParticleSystem : Component
    {
        internal static readonly List<ParticleSystem> s_All = new List<ParticleSystem>();

        // stand-in: how far the spray reaches (0: it hits nothing).
        public float collisionDistance = 5f;
        // stand-in: how wide the spray is (a ball of this radius swept along the ray; 0: a thin ray).
        public float collisionRadius;
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private GameObject m_Hit;

        public ParticleSystem()
        {
            s_All.Add(this);
        }

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public bool isStopped
        {
            get { return !m_Playing; }
        }

        // Kept only: systems start stopped here, and the game starts each one it uses.
        public bool playOnAwake { get; set; }

        public void Play()
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void Clear()
        {
        }

        // The collisions of the last fixed step with go: one event when the spray hit it.
        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            if (m_Hit == null || m_Hit != go) return 0;
            collisionEvents.Add(new ParticleCollisionEvent());
            return 1;
        }

        // Each fixed step (from Physics.RunTriggers): as in Unity, the system's object gets OnParticleCollision(the object hit)
        // and the object hit gets OnParticleCollision(the system's object). Triggers and the system's own body are passed through.
        internal void Step()
        {
            m_Hit = null;
            RaycastHit hit;
            if (!m_Playing || collisionDistance <= 0f) return;
            Rigidbody own = null;
            for (Transform t = transform; t != null && own == null; t = t.parent) own = t.GetComponent<Rigidbody>();
            if (!Physics.Cast(transform.position, transform.forward, collisionRadius, collisionDistance, ~0, false, own, out hit)) return;
            m_Hit = hit.collider.gameObject;
            GameObject hitObject = m_Hit;
            gameObject.SendMessage("OnParticleCollision", hitObject);
            hitObject.SendMessage("OnParticleCollision", gameObject);
        }
    }
}
