/*
 * Picks which clip to play for an animation event according to its selection mode, and returns
 * null for a null or empty list or an unknown mode.
 */
using System;
using System.Collections.Generic;

namespace PoolPartyPanic.Assets.Scripts.Sounds
{
    public static class AudioClipSelector
    {
        private static readonly Random _random = new Random();

        public static AudioClipInfo ChooseAudioClipToSelect<T>(EventAudioType eventAudioType, List<AudioClipInfo> audioClipInfos, ref T animationEventInfo) where T : AnimationEventInfo
        {
            // If we add a null audioclip/list of audioclip, resume the action.
            if (audioClipInfos == null || audioClipInfos.Count == 0)
            {
                return null;
            }

            // Create a selector depending on what eventtype was choosen in unity.
            switch (eventAudioType)
            {
                case EventAudioType.SingleAudioclip:

                    return audioClipInfos[0];

                case EventAudioType.PlayInOrder:

                    // Advances and wraps the stored index: with 3 clips and a starting index of
                    // -1, the picks are 0, 1, 2, then 0 again.
                    if (animationEventInfo.LastPlayedClipIndex + 1 > audioClipInfos.Count - 1)
                    {
                        animationEventInfo.LastPlayedClipIndex = 0;
                    }
                    else
                    {
                        animationEventInfo.LastPlayedClipIndex++;
                    }

                    return audioClipInfos[animationEventInfo.LastPlayedClipIndex];

                case EventAudioType.PlayRandom:

                    // The upper bound is exclusive, so any index in the list can be chosen.
                    var selectedIndex = _random.Next(0, audioClipInfos.Count);
                    return audioClipInfos[selectedIndex];

                default:
                    return null;
            }
        }
    }
}
