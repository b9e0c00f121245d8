/*
 * Drives an extinguisher's particle spray and turns the spray's hits on objects tagged Guest into
 * repeated heat decreases. Extinguisher sets HeatDecreaseValue, calls StartEmitting and
 * StopEmitting, and reads IsEmitting in its Update to drain its volume.
 */
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Guest;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable.Extinguisher
{
    [RequireComponent(typeof(ParticleSystem))]
    public class ExtinguishParticleEmission : MonoBehaviour
    {
        private ParticleSystem _particleEffect;
        public float HeatDecreaseValue { get; set; }

        public bool IsEmitting { get; private set; }
        /// <summary>
        /// Reused buffer that GetCollisionEvents fills on each collision. It is created only when a
        /// ParticleSystem was found.
        /// </summary>
        private List<ParticleCollisionEvent> _particleCollisions;

        private void Awake()
        {
            _particleEffect = GetComponent<ParticleSystem>();
            IsEmitting = false;

            if (_particleEffect != null)
            {
                _particleEffect.playOnAwake = false;
                _particleCollisions = new List<ParticleCollisionEvent>();
            }
        }

        public void ToggleParticleEmission()
        {
            if (_particleEffect.isPlaying) _particleEffect.Stop();
            else if (_particleEffect.isStopped) _particleEffect.Play();
        }

        private void OnParticleCollision(GameObject other)
        {
            if (!other.CompareTag("Guest")) return;

            Guest.Guest guest = other.GetComponent<Guest.Guest>();
            if (guest == null) return;

            // Unity calls OnParticleCollision once for each object hit when collision messages are
            // enabled. The returned count is the number of this frame's hits on other.
            int numCollision = _particleEffect.GetCollisionEvents(other, _particleCollisions);

            // Makes one DecreaseHeatByValue call per event, each with the same value: 3 events at
            // 0.1 give three calls of 0.1.
            for (int i = 0; i < numCollision; i++)
                guest.GuestInteractionHandler.DecreaseHeatByValue(HeatDecreaseValue);
        }

        public void StartEmitting()
        {
            _particleEffect.Play();
            IsEmitting = true;
        }

        public void StopEmitting()
        {
            _particleEffect.Stop();
            IsEmitting = false;
        }
    }
}
