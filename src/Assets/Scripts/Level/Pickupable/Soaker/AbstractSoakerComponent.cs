/*
 * Shared behavior for water soakers held in the right hand: a vessel that drains while shooting
 * outside the pool and refills while used inside it, with pickup, drop, shooting, reload,
 * almost-empty and empty sounds on the base-class audio source. Use toggles between StartUsing and
 * StopUsing. Update then moves the volume each frame, sets or clears IsEmpty, and ends the reload
 * once MaxVolume is reached. The DefaultSoakerEmission found on the first child receives
 * HeatDecreaseValue in Start and is left for subclasses to start and stop.
 */
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker.Particle;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Log = PoolPartyPanic.Assets.Scripts.Utils.Log;


namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker
{
    public abstract class AbstractSoakerComponent : AbstractPickupable
    {
        public float HeatDecreaseValue = 0.4f;
        public float VesselVolume = 100.0f;
        public float MaxVolume = 100.0f;
        public float VolumeDecreaseValue = 0.07f;
        public float VolumeIncreaseValue = 0.2f;
        /// <summary>
        /// True after the vessel ran dry outside the pool. Update clears it as soon as the volume
        /// rises above zero again.
        /// </summary>
        protected bool IsEmpty = false;
        protected float StartTime;
        /// <summary>
        /// isReloading makes the looping reload sound start only once per refill.
        /// timeStartedReloading holds the Time.time at which it started and drives the pitch ramp.
        /// </summary>
        private bool isReloading = false;
        private float timeStartedReloading;
        protected DefaultSoakerEmission ParticleEffect;


        protected override void Start()
        {
            if (AttachedToPlayerOffset == Vector3.zero)
                AttachedToPlayerOffset = new Vector3(0.199f, 0.049f, 0.219f);

            if (AttachedToPlayerRotation == Vector3.zero)
                AttachedToPlayerRotation = new Vector3(69.139f, -22.109f, -13.918f);

            // Only the first child is searched for the emitter.
            Transform child = transform.GetChild(0);
            if (child == null) Log.Error(Log.Regards.Design, "Soaker component has no child transform");
            else
            {
                ParticleEffect = child.GetComponent<DefaultSoakerEmission>();
                if (ParticleEffect == null)
                    Log.Error(Log.Regards.Design, "Soaker has multiple transforms or is missing ParticleSystem in his child.");
                else ParticleEffect.HeatDecreaseValue = HeatDecreaseValue;
            }

            // This only logs; Start does not clamp VesselVolume to MaxVolume.
            if (MaxVolume < VesselVolume)
                Log.Warn(Log.Regards.Development, "Maxumim volume is lower than current volume.");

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

            // The pickup sound plays once at SfxVolume times the clip's own multiplier and is
            // skipped when no clip is assigned. Every soaker sound uses the same volume rule.
            if (MonoSingleton<AudioManager>.Instance.AudioFiles.SuperSoakerPickupSound.AudioClip != null)
                _audioSource.PlayOneShot(
                    MonoSingleton<AudioManager>.Instance.AudioFiles.SuperSoakerPickupSound.AudioClip,
                    MonoSingleton<GameManager>.Instance.SfxVolume *
                    MonoSingleton<AudioManager>.Instance.AudioFiles.SuperSoakerPickupSound.VolumeMultiplier);


            base.PickUp();
        }

        public override void Drop()
        {
            base.Drop();

            if (MonoSingleton<AudioManager>.Instance.AudioFiles.SuperSoakerDropSound.AudioClip != null)
                _audioSource.PlayOneShot(
                    MonoSingleton<AudioManager>.Instance.AudioFiles.SuperSoakerDropSound.AudioClip,
                    MonoSingleton<GameManager>.Instance.SfxVolume *
                    MonoSingleton<AudioManager>.Instance.AudioFiles.SuperSoakerDropSound.VolumeMultiplier);
        }

        public override void Use()
        {
            // Being in the pool allows starting even when empty, since using it there refills the
            // vessel.
            if (IsToggled) StopUsing();
            else if (!IsEmpty || MonoSingleton<GameManager>.Instance.Player.Interactions.PlayerIsInPool)
                StartUsing();
        }


        private void Update()
        {
            if (MonoSingleton<GameManager>.Instance.Paused) return;

            // The empty flag is set only outside the pool, so a dry soaker used in the pool keeps
            // refilling instead of being stopped.
            if (VesselVolume <= 0 && !IsEmpty &&
                !MonoSingleton<GameManager>.Instance.Player.Interactions.PlayerIsInPool)
            {
                IsEmpty = true;
                StopUsing();
            }

            if (VesselVolume > 0 && IsEmpty) IsEmpty = false;

            // Refill adds VolumeIncreaseValue per frame, clamped to MaxVolume: with the defaults,
            // going from 0 to 100 takes 100 / 0.2 = 500 frames.
            if (IsToggled && MonoSingleton<GameManager>.Instance.Player.Interactions.PlayerIsInPool &&
                VesselVolume < MaxVolume)
            {
                VesselVolume = Mathf.Clamp(VesselVolume + VolumeIncreaseValue, 0, MaxVolume);


                if (MonoSingleton<AudioManager>.Instance.AudioFiles.SuperSoakerReloadSound.AudioClip != null &&
                    !isReloading)
                {
                    isReloading = true;
                    timeStartedReloading = Time.time;
                    _audioSource.clip = MonoSingleton<AudioManager>.Instance.AudioFiles.SuperSoakerReloadSound
                        .AudioClip;
                    _audioSource.loop = true;

                    _audioSource.volume = MonoSingleton<GameManager>.Instance.SfxVolume *
                                          MonoSingleton<AudioManager>.Instance.AudioFiles.SuperSoakerReloadSound
                                              .VolumeMultiplier;

                    _audioSource.Play();
                }

                // Pitch equals the seconds since the reload began, so it starts at 0 and reaches 2
                // after two seconds. StopUsing and StartUsing reset it to 1.
                if (isReloading) _audioSource.pitch = Time.time - timeStartedReloading;
            }

            // A full vessel ends the reload and stops use, which also stops the looping sound.
            if (IsToggled && MonoSingleton<GameManager>.Instance.Player.Interactions.PlayerIsInPool &&
                VesselVolume >= MaxVolume)
            {
                isReloading = false;
                StopUsing();
            }

            // Drain runs only while shooting outside the pool and is clamped at zero: 100 / 0.07
            // is about 1429 frames. A volume that reaches zero here is caught by the first check
            // on the next frame.
            if (IsToggled && !IsEmpty && !MonoSingleton<GameManager>.Instance.Player.Interactions.PlayerIsInPool)
                VesselVolume = Mathf.Clamp(VesselVolume - VolumeDecreaseValue, 0, MaxVolume);
        }

        public override float GetVolume() => VesselVolume;


        public override PickupableType GetPickupableType() => PickupableType.SuperSoaker;

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the soaker is usable when it holds water and is not
        /// flagged empty, or when the player is in the pool and it is not yet full.
        /// </summary>
        public override bool CanBeUsed() =>
            VesselVolume > 0f && !IsEmpty || MonoSingleton<GameManager>.Instance.Player.Interactions.PlayerIsInPool &&
            VesselVolume < MaxVolume;

        public override void StartUsing()
        {
            // Clears any pitch left over from the reload ramp.
            _audioSource.pitch = 1f;

            base.StartUsing();

            if (MonoSingleton<AudioManager>.Instance.AudioFiles.SuperSoakerUseSound.AudioClip != null &&
                !MonoSingleton<GameManager>.Instance.Player.Interactions.PlayerIsInPool)
            {
                _audioSource.loop = true;
                _audioSource.clip = MonoSingleton<AudioManager>.Instance.AudioFiles.SuperSoakerUseSound.AudioClip;

                _audioSource.volume = MonoSingleton<GameManager>.Instance.SfxVolume *
                                      MonoSingleton<AudioManager>.Instance.AudioFiles.SuperSoakerUseSound
                                          .VolumeMultiplier;
                _audioSource.Play();
            }


            // Each later block here reassigns the clip and calls Play, so the last matching sound
            // wins. At volume 0.05 outside the pool, the looping use sound is replaced by the
            // one-shot almost-empty sound.
            if (VesselVolume < 0.1f && VesselVolume > 0f &&
                !MonoSingleton<GameManager>.Instance.Player.Interactions.PlayerIsInPool
                && MonoSingleton<AudioManager>.Instance.AudioFiles.SuperSoakerAlmostEmptySound.AudioClip != null)
            {
                _audioSource.loop = false;
                _audioSource.clip = MonoSingleton<AudioManager>.Instance.AudioFiles.SuperSoakerAlmostEmptySound
                    .AudioClip;
                _audioSource.volume = MonoSingleton<GameManager>.Instance.SfxVolume *
                                      MonoSingleton<AudioManager>.Instance.AudioFiles.SuperSoakerAlmostEmptySound
                                          .VolumeMultiplier;
                _audioSource.Play();
            }


            // Plays when the volume is zero anywhere, or when the soaker is still flagged empty
            // outside the pool; it replaces any sound chosen above.
            if (VesselVolume <= 0f ||
                (IsEmpty &&
                 !MonoSingleton<GameManager>.Instance.Player.Interactions.PlayerIsInPool))
            {
                if (MonoSingleton<AudioManager>.Instance.AudioFiles.SuperSoakerEmptySound.AudioClip != null)
                {
                    _audioSource.loop = false;
                    _audioSource.clip = MonoSingleton<AudioManager>.Instance.AudioFiles.SuperSoakerEmptySound
                        .AudioClip;
                    _audioSource.volume = MonoSingleton<GameManager>.Instance.SfxVolume *
                                          MonoSingleton<AudioManager>.Instance.AudioFiles.SuperSoakerEmptySound
                                              .VolumeMultiplier;
                    _audioSource.Play();
                }
            }
        }

        public override void StopUsing()
        {
            // Clearing isReloading lets the next refill restart the reload sound.
            isReloading = false;
            base.StopUsing();

            // Stopping the source ends the looping use or reload sound, and pitch goes back to 1.
            if (_audioSource != null)
            {
                _audioSource.loop = false;
                _audioSource.Stop();
                _audioSource.pitch = 1f;
            }
        }
    }
}
