/*
 * Fire extinguisher pickup, held in the player's right hand, that sprays through a child
 * ExtinguishParticleEmission while it is used. Update drains VesselVolume on each frame the spray
 * emits, and once the volume reaches zero it marks the extinguisher empty and stops it. If it is
 * then dropped, it can no longer be picked up and is destroyed DestroyAfter seconds later.
 */
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Log = PoolPartyPanic.Assets.Scripts.Utils.Log;

namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable.Extinguisher
{
    public class Extinguisher : AbstractPickupable
    {
        /// <summary>
        /// Set once by Update when the volume runs out; it blocks StartUsing and makes CanBeUsed
        /// false.
        /// </summary>
        private bool _isEmpty;
        /// <summary>
        /// Keeps HandleDestruction from starting more than once and stops all further Update work.
        /// </summary>
        private bool _isGoingToDestroy;
        public float HeatDecreaseValue = 0.1f;
        public float VesselVolume = 100.0f;
        public float VolumeDecreaseValue = 0.1f;
        public float DestroyAfter = 5.0f;

        private ExtinguishParticleEmission _particleEffect;


        protected override void Start()
        {
            // A zero vector counts as unset and is replaced by the default hand pose.
            if (AttachedToPlayerOffset == Vector3.zero)
                AttachedToPlayerOffset = new Vector3(0.1f, -0.12f, -0.097f);

            if (AttachedToPlayerRotation == Vector3.zero)
                AttachedToPlayerRotation = new Vector3(6.991f, 84.983f, 71.53f);

            // The spray emitter must sit on a direct child named NozzleGrip. The heat value is
            // copied to it here, so later changes to HeatDecreaseValue do not reach it.
            Transform child = transform.Find("NozzleGrip");
            if (child != null)
            {
                _particleEffect = child.GetComponent<ExtinguishParticleEmission>();
                if (_particleEffect == null)
                    Log.Warn(Log.Regards.Design, "ExtinguishParticleEmission was not found");
                else
                    _particleEffect.HeatDecreaseValue = HeatDecreaseValue;
            }

            base.Start();
        }

        public override void PickUp()
        {
            Player.Player player = MonoSingleton<GameManager>.Instance.Player;
            if (player == null) return;
            if (player.Interactions == null || player.Interactions.RightHand == null) return;

            transform.SetParent(player.Interactions.RightHand);
            transform.localEulerAngles = AttachedToPlayerRotation;
            transform.localPosition = AttachedToPlayerOffset;

            base.PickUp();
        }

        public override void Drop()
        {
            if (_particleEffect != null)
                _particleEffect.StopEmitting();
            base.Drop();
            // An empty extinguisher that is put down stays on the ground, unpickable, until Update
            // destroys it.
            if (VesselVolume <= 0)
                CanBePickedUp = false;
        }

        public override void StartUsing()
        {
            if (_isEmpty) return;
            base.StartUsing();
            _particleEffect.StartEmitting();
        }

        public override void StopUsing()
        {
            base.StopUsing();
            _particleEffect.StopEmitting();
        }

        public override void Use()
        {
            if (IsToggled) StopUsing();
            else StartUsing();
        }

        private void Update()
        {
            if (MonoSingleton<GameManager>.Instance.Paused) return;
            if (_isGoingToDestroy) return;

            // Checked in order: destruction once empty and dropped, then marking empty, then
            // draining. The drain subtracts a fixed amount per frame, not scaled by time: with the
            // defaults, 100 / 0.1 gives 1000 emitting frames, about 17 seconds at 60 fps.
            if (_isEmpty && !IsPickedUp) StartCoroutine(HandleDestruction());
            else if (VesselVolume <= 0 && !_isEmpty)
            {
                _isEmpty = true;
                StopUsing();
            }
            else if (_particleEffect.IsEmitting && !_isEmpty)
                VesselVolume -= VolumeDecreaseValue;
        }

        public override float GetVolume() => VesselVolume;

        private IEnumerator HandleDestruction()
        {
            _isGoingToDestroy = true;
            yield return new WaitForSeconds(DestroyAfter);

            Destroy(gameObject);
        }

        public override PickupableType GetPickupableType() => PickupableType.FireExtinghuiser;

        public override bool CanBeUsed() => !_isEmpty;
    }
}
