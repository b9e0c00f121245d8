/*
 * Plays the player's sound effects. Start subscribes handlers to the animation and player event
 * managers, and the Animator also calls some methods here by name. Each handler turns its event,
 * sometimes filtered by interactable or ground type, into a PlayerAnimationEvent.
 * GetPlayerAnimationEventInfo looks that value up in the AudioManager's list, and PlayAudioClip
 * plays a chosen clip one-shot at the GameManager's effects volume. Start must run before Animator
 * events fire, because FootHitGround reads the cached player state. OnDestroy removes the same
 * handlers, but only for managers that still exist.
 */
using PoolPartyPanic.Assets.Scripts.Level;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Sounds;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player
{
    /// <summary>
    /// The required AudioSource guarantees that GetComponent in Start finds one; all sounds are
    /// played through it.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class PlayerAudioPlayer : MonoBehaviour
    {
        /// <summary>
        /// Target of every one-shot; PlayAudioClip checks it for null before playing.
        /// </summary>
        private AudioSource _audioSource;
        /// <summary>
        /// Cached from the Player in Start; FootHitGround reads its Ground_Type on every footstep.
        /// </summary>
        private PlayerState _playerState;
        /// <summary>
        /// Also read by FootHitGround and WalkWithIceBucket to query the player's interactions.
        /// </summary>
        private Player _player;

        private void Start()
        {
            _audioSource = GetComponent<AudioSource>();

            _player = GetComponent<Player>();
            // Without a Player component the method logs and returns before subscribing, so none
            // of the event-driven sounds will play.
            if (_player == null)
            {
                Utils.Log.Error(Log.Regards.Development, "The player component was not available when {0} started.", this);
                return;
            }
            _playerState = _player.PlayerState;

            // Pickup events
            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStartedPickingUpPickupEvent += OnPlayerStartedPickingUpPickupEvent;
            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStoppedPickingUpPickupEvent += OnPlayerStoppedPickingUpPickupEvent;
            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStartedDroppingPickupEvent += OnPlayerStartedDroppingPickupEvent;
            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStoppedDroppingPickupEvent += OnPlayerStoppedDroppingPickupEvent;

            // Interactable events
            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStartedUsingInteractableEvent += OnPlayerStartedUsingInteractableEvent;
            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStoppedUsingInteractableEvent += OnPlayerStoppedUsingInteractableEvent;
            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerFallIntoWaterEvent += OnPlayerFallIntoWaterEvent;
            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerLeavesSlideEvent += OnPlayerLeavesSlideEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerEntersInteractableTriggerEvent += OnPlayerEntersInteractableTriggerEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerUsesInteractableEvent += OnPlayerUsesInteractableEvent;
        }

        private void OnDestroy()
        {
            // Each manager is checked on its own, so one that no longer exists doesn't stop
            // unsubscribing from the other.
            if (!MonoSingleton<PlayerAnimationEventManager>.SingletonIsNull())
            {
                // Pickup events
                MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStartedPickingUpPickupEvent -= OnPlayerStartedPickingUpPickupEvent;
                MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStoppedPickingUpPickupEvent -= OnPlayerStoppedPickingUpPickupEvent;
                MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStartedDroppingPickupEvent -= OnPlayerStartedDroppingPickupEvent;
                MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStoppedDroppingPickupEvent -= OnPlayerStoppedDroppingPickupEvent;
                MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerFallIntoWaterEvent -= OnPlayerFallIntoWaterEvent;
                MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerLeavesSlideEvent -= OnPlayerLeavesSlideEvent;

                // Interactable events
                MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStartedUsingInteractableEvent -= OnPlayerStartedUsingInteractableEvent;
                MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStoppedUsingInteractableEvent -= OnPlayerStoppedUsingInteractableEvent;
            }

            if (!MonoSingleton<PlayerEventManager>.SingletonIsNull())
            {
                // Interactable events
                MonoSingleton<PlayerEventManager>.Instance.PlayerEntersInteractableTriggerEvent -= OnPlayerEntersInteractableTriggerEvent;
                MonoSingleton<PlayerEventManager>.Instance.PlayerUsesInteractableEvent -= OnPlayerUsesInteractableEvent;
            }

        }

        /// <summary>
        /// Only sunbeds have a stop sound; other interactable types stay silent.
        /// </summary>
        private void OnPlayerStoppedUsingInteractableEvent(Player player, AbstractInteractable interactable)
        {
            if (interactable.GetInteractableType() == AbstractInteractable.InteractableType.Sunbed)
            {
                var soundInfo = GetPlayerAnimationEventInfo(PlayerAnimationEvent.PlayerStoppedApplyingSunscreen);
                PlayAudioClip(ref soundInfo);
            }
        }

        /// <summary>
        /// Pairs with the stop handler above: only sunbeds play a sound when use begins.
        /// </summary>
        private void OnPlayerStartedUsingInteractableEvent(Player player, AbstractInteractable interactable)
        {
            if (interactable.GetInteractableType() == AbstractInteractable.InteractableType.Sunbed)
            {
                var soundInfo = GetPlayerAnimationEventInfo(PlayerAnimationEvent.PlayerStartedApplyingSunscreen);
                PlayAudioClip(ref soundInfo);
            }
        }

        /// <summary>
        /// Slide maps to PlayerUsesSlide and Sunbed to PlayerAppliedSunscreen; any other type plays
        /// nothing.
        /// </summary>
        private void OnPlayerUsesInteractableEvent(Player player, AbstractInteractable interactable)
        {
            if (interactable.GetInteractableType() == AbstractInteractable.InteractableType.Slide)
            {
                var soundInfo = GetPlayerAnimationEventInfo(PlayerAnimationEvent.PlayerUsesSlide);
                PlayAudioClip(ref soundInfo);
            }
            else if (interactable.GetInteractableType() == AbstractInteractable.InteractableType.Sunbed)
            {
                var soundInfo = GetPlayerAnimationEventInfo(PlayerAnimationEvent.PlayerAppliedSunscreen);
                PlayAudioClip(ref soundInfo);
            }
        }

        /// <summary>
        /// The Slide argument is not used; every slide exit plays the same event sound.
        /// </summary>
        private void OnPlayerLeavesSlideEvent(Player player, Slide slide)
        {
            var soundInfo = GetPlayerAnimationEventInfo(PlayerAnimationEvent.PlayerLeavingSlide);
            PlayAudioClip(ref soundInfo);
        }

        /// <summary>
        /// Comes from PlayerEventManager rather than the animation manager; only slide triggers
        /// produce a sound on entry.
        /// </summary>
        private void OnPlayerEntersInteractableTriggerEvent(Player player, AbstractInteractable interactable)
        {
            if (interactable.GetInteractableType() == AbstractInteractable.InteractableType.Slide)
            {
                var soundInfo = GetPlayerAnimationEventInfo(PlayerAnimationEvent.PlayerStartedUsingSlide);
                PlayAudioClip(ref soundInfo);
            }
        }

        private void OnPlayerFallIntoWaterEvent(Player player)
        {
            var soundInfo = GetPlayerAnimationEventInfo(PlayerAnimationEvent.PlayerFallIntoWater);
            PlayAudioClip(ref soundInfo);
        }

        private void OnPlayerStoppedDroppingPickupEvent(Player player, AbstractPickupable pickup)
        {
            var soundInfo = GetPlayerAnimationEventInfo(PlayerAnimationEvent.PlayerStoppedDroppingPickup);
            PlayAudioClip(ref soundInfo);
        }

        private void OnPlayerStartedDroppingPickupEvent(Player player, AbstractPickupable pickup)
        {
            var soundInfo = GetPlayerAnimationEventInfo(PlayerAnimationEvent.PlayerStartedDroppingPickup);
            PlayAudioClip(ref soundInfo);
        }

        private void OnPlayerStoppedPickingUpPickupEvent(Player player, AbstractPickupable pickup)
        {
            var soundInfo = GetPlayerAnimationEventInfo(PlayerAnimationEvent.PlayerStoppedPickingUpPickup);
            PlayAudioClip(ref soundInfo);
        }

        private void OnPlayerStartedPickingUpPickupEvent(Player player, AbstractPickupable pickup)
        {
            var soundInfo = GetPlayerAnimationEventInfo(PlayerAnimationEvent.PlayerStartedPickingUpPickup);
            PlayAudioClip(ref soundInfo);
        }

        /// <summary>
        /// Executed via Unity Animator Event.
        /// </summary>
        private void SwimAnimCompleted()
        {
            var soundInfo = GetPlayerAnimationEventInfo(PlayerAnimationEvent.PlayerIsSwimming);
            PlayAudioClip(ref soundInfo);
        }

        /// <summary>
        /// Executed via Unity Animator Event.
        /// </summary>
        private void FootHitGround()
        {
            // Starts as null so that a ground type without a case below leaves it null, and
            // PlayAudioClip then does nothing.
            PlayerAnimationEventInfo soundInfo = null;
            switch (_playerState.Ground_Type)
            {
                case GroundType.Stone:

                    soundInfo = GetPlayerAnimationEventInfo(PlayerAnimationEvent.PlayerFootHitStoneGround);
                    break;

                case GroundType.Grass:

                    soundInfo = GetPlayerAnimationEventInfo(PlayerAnimationEvent.PlayerFootHitGrassGround);
                    break;

                case GroundType.PoolStairs:

                    // On pool stairs the sound depends on whether the player is in the pool; with
                    // no player there is nothing to decide, so the step is silent.
                    if (_player != null)
                    {
                        soundInfo = GetPlayerAnimationEventInfo(_player.Interactions.PlayerIsInPool ? PlayerAnimationEvent.PlayerFootHitPoolStairsInPool : PlayerAnimationEvent.PlayerFootHitPoolStairsOutOfPool);
                    }
                    else
                    {
                        return;
                    }
                    break;

                case GroundType.Sand:

                    soundInfo = GetPlayerAnimationEventInfo(PlayerAnimationEvent.PlayerFootHitSand);
                    break;
            }

            PlayAudioClip(ref soundInfo);
        }

        /// <summary>
        /// Returns the first entry whose PlayerAnimationEvent matches. It returns null when the
        /// list is null, empty or has no match, since List.Find gives the default for reference
        /// types. Callers pass the result straight to PlayAudioClip, which treats null as "no
        /// sound".
        /// </summary>
        private PlayerAnimationEventInfo GetPlayerAnimationEventInfo(PlayerAnimationEvent playerAnimationEvent)
        {
            if (MonoSingleton<AudioManager>.Instance.AudioFiles.PlayerAnimationEvents != null && MonoSingleton<AudioManager>.Instance.AudioFiles.PlayerAnimationEvents.Count > 0)
            {
                return MonoSingleton<AudioManager>.Instance.AudioFiles.PlayerAnimationEvents.Find(ac => ac.PlayerAnimationEvent == playerAnimationEvent);
            }

            return null;
        }

        /// <summary>
        /// The info and its EventAudioType and clip list go to AudioClipSelector, which picks the
        /// clip. The volume is SfxVolume times the clip's VolumeMultiplier: for example, 0.8 × 0.5
        /// plays at 0.4. PlayOneShot lets this overlap sounds already playing on the source.
        /// </summary>
        private void PlayAudioClip(ref PlayerAnimationEventInfo playerAnimationEventInfo)
        {
            if (playerAnimationEventInfo != null)
            {
                var audioClipToSelect = AudioClipSelector.ChooseAudioClipToSelect(playerAnimationEventInfo.EventAudioType,
                                                                                  playerAnimationEventInfo.AudioClipInfos,
                                                                                  ref playerAnimationEventInfo);

                // Nothing plays if the selector returns no clip or the AudioSource is missing.
                if (audioClipToSelect == null || _audioSource == null)
                {
                    return;
                }

                _audioSource.PlayOneShot(audioClipToSelect.AudioClip, MonoSingleton<GameManager>.Instance.SfxVolume * audioClipToSelect.VolumeMultiplier);
            }
        }

        /// <summary>
        /// Executed via Unity Animator Event.
        /// </summary>
        private void WalkWithIceBucket()
        {
            // IsHoldingPickUp is checked first so CurrentPickup is only read while something is
            // held; the sound plays only for an ice bucket.
            if (_player.Interactions.IsHoldingPickUp() && _player.Interactions.CurrentPickup.GetPickupableType() == AbstractPickupable.PickupableType.IceBucket)
            {
                var soundInfo = GetPlayerAnimationEventInfo(PlayerAnimationEvent.PlayerWalkWithBucket);
                PlayAudioClip(ref soundInfo);
            }
        }
    }
}
