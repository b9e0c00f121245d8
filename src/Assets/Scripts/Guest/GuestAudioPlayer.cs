/*
 * Plays a one-shot sound on this object's AudioSource when the shared GuestEventManager reports
 * any of nine events about the Guest on the same object. Start caches both components and
 * subscribes one handler per event, and OnDestroy removes the same handlers while the manager
 * still exists. Each handler drops events about other guests and looks up the matching
 * GuestAnimationEventInfo in the AudioManager's list. It then hands that info to PlayAudioClip,
 * which lets AudioClipSelector pick a clip and scales its volume by the game's SFX volume.
 */
using PoolPartyPanic.Assets.Scripts.Level;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Sounds;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest
{
    /// <summary>
    /// Unity adds an AudioSource automatically when this component is added, so GetComponent in
    /// Start finds one on a normally built object.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class GuestAudioPlayer : MonoBehaviour
    {
        private AudioSource _audioSource;
        /// <summary>
        /// Every GuestAudioPlayer subscribes to the same singleton events, so this reference is
        /// what each handler compares the event's guest against.
        /// </summary>
        private Guest _guest;

        // Use this for initialization
        private void Start()
        {
            _audioSource = GetComponent<AudioSource>();
            _guest = GetComponent<Guest>();
            // Without a Guest the component logs and returns before subscribing, so it never plays
            // anything.
            if (_guest == null)
            {
                Log.Error(Log.Regards.Development, "The guest component was not available when {0} started.",
                    this);
                return;
            }

            // Each subscription here has a matching removal in OnDestroy. A new event needs both,
            // otherwise the singleton keeps calling into a destroyed component.
            MonoSingleton<GuestEventManager>.Instance.GuestBurnedToCrispEvent += OnGuestBurnedToCrispEvent;
            MonoSingleton<GuestEventManager>.Instance.GuestCaughtFire += OnGuestCaughtFire;
            MonoSingleton<GuestEventManager>.Instance.GuestEntersParkEvent += OnGuestEntersParkEvent;
            MonoSingleton<GuestEventManager>.Instance.GuestGetSlappedEvent += OnGuestGetSlappedEvent;
            MonoSingleton<GuestEventManager>.Instance.GuestGetsCreamedEvent += OnGuestGetsCreamedEvent;
            MonoSingleton<GuestEventManager>.Instance.GuestGetsExtinguishedEvent += OnGuestGetsExtinguishedEvent;
            MonoSingleton<GuestEventManager>.Instance.GuestGetsLuredEvent += OnGuestGetsLuredEvent;
            MonoSingleton<GuestEventManager>.Instance.GuestEnteredSlideEvent += OnGuestEnteredSlideEvent;
            MonoSingleton<GuestEventManager>.Instance.GuestExitedSlideEvent += OnGuestExitedSlideEvent;
        }

        private void OnDestroy()
        {
            // Teardown skips Instance entirely when the manager singleton no longer exists, for
            // example when it was destroyed first.
            if (!MonoSingleton<GuestEventManager>.SingletonIsNull())
            {
                MonoSingleton<GuestEventManager>.Instance.GuestBurnedToCrispEvent -= OnGuestBurnedToCrispEvent;
                MonoSingleton<GuestEventManager>.Instance.GuestCaughtFire -= OnGuestCaughtFire;
                MonoSingleton<GuestEventManager>.Instance.GuestEntersParkEvent -= OnGuestEntersParkEvent;
                MonoSingleton<GuestEventManager>.Instance.GuestGetSlappedEvent -= OnGuestGetSlappedEvent;
                MonoSingleton<GuestEventManager>.Instance.GuestGetsCreamedEvent -= OnGuestGetsCreamedEvent;
                MonoSingleton<GuestEventManager>.Instance.GuestGetsExtinguishedEvent -= OnGuestGetsExtinguishedEvent;
                MonoSingleton<GuestEventManager>.Instance.GuestGetsLuredEvent -= OnGuestGetsLuredEvent;
                MonoSingleton<GuestEventManager>.Instance.GuestEnteredSlideEvent -= OnGuestEnteredSlideEvent;
                MonoSingleton<GuestEventManager>.Instance.GuestExitedSlideEvent -= OnGuestExitedSlideEvent;
            }
        }

        private void OnGuestExitedSlideEvent(Guest guest, Slide slide)
        {
            // An event about guest A reaches every guest's player, and this check keeps all but
            // A's player silent.
            if (guest != _guest) return;
            GuestAnimationEventInfo info = GetGuestAnimationEventInfo(GuestAnimationEvent.GuestLeavingSlide);
            PlayAudioClip(ref info);
        }

        private void OnGuestEnteredSlideEvent(Guest guest, Slide slide)
        {
            if (guest != _guest) return;
            GuestAnimationEventInfo info = GetGuestAnimationEventInfo(GuestAnimationEvent.GuestStartedUsingSlide);
            PlayAudioClip(ref info);
        }

        private void OnGuestGetsLuredEvent(Guest guest, Player.Player player)
        {
            if (guest != _guest) return;
            GuestAnimationEventInfo info = GetGuestAnimationEventInfo(GuestAnimationEvent.GuestGetsLured);
            PlayAudioClip(ref info);
        }

        private void OnGuestGetsExtinguishedEvent(Guest guest)
        {
            if (guest != _guest) return;
            GuestAnimationEventInfo info = GetGuestAnimationEventInfo(GuestAnimationEvent.GuestGetExtinguished);
            PlayAudioClip(ref info);
        }

        private void OnGuestGetsCreamedEvent(Guest guest)
        {
            if (guest != _guest) return;
            GuestAnimationEventInfo info = GetGuestAnimationEventInfo(GuestAnimationEvent.GuestGetsCreamed);
            PlayAudioClip(ref info);
        }

        private void OnGuestGetSlappedEvent(Guest guest, Player.Player player)
        {
            if (guest != _guest) return;
            GuestAnimationEventInfo info = GetGuestAnimationEventInfo(GuestAnimationEvent.GuestGetHitByTowel);
            PlayAudioClip(ref info);
        }

        private void OnGuestEntersParkEvent(Guest guest, Entrance entrance)
        {
            if (guest != _guest) return;
            GuestAnimationEventInfo info = GetGuestAnimationEventInfo(GuestAnimationEvent.GuestEnteredPark);
            PlayAudioClip(ref info);
        }

        private void OnGuestCaughtFire(Guest guest)
        {
            if (guest != _guest) return;
            GuestAnimationEventInfo info = GetGuestAnimationEventInfo(GuestAnimationEvent.GuestStartBurning);
            PlayAudioClip(ref info);
        }

        private void OnGuestBurnedToCrispEvent(Guest guest)
        {
            if (guest != _guest) return;
            GuestAnimationEventInfo info = GetGuestAnimationEventInfo(GuestAnimationEvent.GuestBurnedToCrisp);
            PlayAudioClip(ref info);
        }

        /// <summary>
        /// Returns the first entry whose GuestAnimationEvent matches. It returns null when the list
        /// is null, empty or has no match, because List.Find yields the default for a class type.
        /// PlayAudioClip then does nothing.
        /// </summary>
        private GuestAnimationEventInfo GetGuestAnimationEventInfo(GuestAnimationEvent guestAnimationEvent)
        {
            if (MonoSingleton<AudioManager>.Instance.AudioFiles.GuestAnimationEventInfos != null &&
                MonoSingleton<AudioManager>.Instance.AudioFiles.GuestAnimationEventInfos.Count > 0)
            {
                return
                    MonoSingleton<AudioManager>.Instance.AudioFiles.GuestAnimationEventInfos.Find(
                        ac => ac.GuestAnimationEvent == guestAnimationEvent);
            }

            return null;
        }

        /// <summary>
        /// A null info plays nothing. The info is passed on by ref to ChooseAudioClipToSelect
        /// together with its own EventAudioType and clip list.
        /// </summary>
        private void PlayAudioClip(ref GuestAnimationEventInfo guestAnimationEventInfo)
        {
            if (guestAnimationEventInfo != null)
            {
                AudioClipInfo clipInfo = AudioClipSelector.ChooseAudioClipToSelect(
                    guestAnimationEventInfo.EventAudioType,
                    guestAnimationEventInfo.AudioClipInfos,
                    ref guestAnimationEventInfo);

                // A null clip from the selector means no sound. PlayOneShot lets overlapping event
                // sounds play together instead of cutting each other off.
                if (clipInfo != null && _audioSource != null)
                {
                    // The final volume is the global SFX volume times the clip's own multiplier,
                    // for example 0.8 × 0.5 = 0.4.
                    _audioSource.PlayOneShot(clipInfo.AudioClip,
                        MonoSingleton<GameManager>.Instance.SfxVolume * clipInfo.VolumeMultiplier);
                }
            }
        }
    }
}
