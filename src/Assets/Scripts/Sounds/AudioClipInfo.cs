/*
 * Pairs an audio clip with a volume multiplier that defaults to 1.
 */
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Sounds
{
    [System.Serializable]
    public class AudioClipInfo
    {
        public AudioClip AudioClip;
        public float VolumeMultiplier = 1f;
    }
}
