/*
 * An asset made in the editor that gathers the game's audio clips in one place. It holds
 * background music for the menus and two level themes, music fade times, and button, countdown and
 * result sounds. It also holds item sounds for the ice bucket, super soaker and towel, and lists
 * of player and guest animation event entries.
 */
using System.Collections.Generic;
using UnityEngine;
using PoolPartyPanic.Assets.Scripts.Sounds;
using System;

namespace PoolPartyPanic.Assets.Scripts.Utils
{
    /// <summary>
    /// CreateAssetMenu adds this type to the editor's Create menu, so instances are saved as asset
    /// files rather than placed on scene objects.
    /// </summary>
    [CreateAssetMenu()]
    public class AudioFiles : ScriptableObject
    {
        [Header("BGM")]
        public AudioClipInfo MenuBackground;
        public AudioClipInfo LevelSelectBackground;
        public AudioClipInfo TropicalBackground;
        public AudioClipInfo DesertBackground;
        /// <summary>
        /// Range bounds only the inspector slider to 0 to 2; values set from code are not clamped.
        /// </summary>
        [Header("Music faders"), Range(0, 2)]
        public float FadeInTime;
        [Range(0, 2)]
        public float FadeOutTime;

        [Header("SFX")]
        public AudioClipInfo ButtonNext;
        public AudioClipInfo ButtonPrev;

        [Header("Countdown")]
        public AudioClipInfo CountDownTick;
        public AudioClipInfo CountDownTock;
        public AudioClipInfo CountDownFinalTick;

        [Header("Rusults")]
        public AudioClipInfo StarOne;
        public AudioClipInfo StarTwo;
        public AudioClipInfo StarThree;
        public AudioClipInfo StarFailed;
        public AudioClipInfo SliderFiller;
        public AudioClipInfo AllComplete;
        public AudioClipInfo SatisfactionReached;
        public AudioClipInfo SatisfactionFailed;

        [Header("Ice bucket")]
        public AudioClipInfo IcebucketPickupSound;
        public AudioClipInfo IceBucketUseSound;
        public AudioClipInfo IceBucketDropSound;

        [Header("SuperSoaker")]
        public AudioClipInfo SuperSoakerPickupSound;
        public AudioClipInfo SuperSoakerUseSound;
        public AudioClipInfo SuperSoakerReloadSound;
        public AudioClipInfo SuperSoakerAlmostEmptySound;
        public AudioClipInfo SuperSoakerEmptySound;
        public AudioClipInfo SuperSoakerDropSound;

        [Header("Towel")]
        public AudioClipInfo TowelHitSound;
        public AudioClipInfo TowelMissSound;

        /// <summary>
        /// Lists can be empty or null until filled in the inspector.
        /// </summary>
        [Header("Player Animation events")]
        public List<PlayerAnimationEventInfo> PlayerAnimationEvents;

        [Header("Guest Animation events")]
        public List<GuestAnimationEventInfo> GuestAnimationEventInfos;
    }
}
