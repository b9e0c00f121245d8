using System;
using System.Collections.Generic;

namespace PoolPartyPanic.Assets.Scripts.Sounds
{
    public static class AudioClipSelector
    {
        private static readonly Random _random = new Random();

        public static AudioClipInfo ChooseAudioClipToSelect<T>(EventAudioType eventAudioType, List<AudioClipInfo> audioClipInfos, ref T AnimationEventInfo) where T : AnimationEventInfo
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

                    if (AnimationEventInfo.LastAudioClipPlayer + 1 > audioClipInfos.Count - 1)
                    {
                        AnimationEventInfo.LastAudioClipPlayer = 0;
                    }
                    else
                    {
                        AnimationEventInfo.LastAudioClipPlayer++;
                    }

                    return audioClipInfos[AnimationEventInfo.LastAudioClipPlayer];

                case EventAudioType.PlayRandom:

                    var selectedIndex = _random.Next(0, audioClipInfos.Count);
                    return audioClipInfos[selectedIndex];

                default:
                    return null;
            }
        }
    }
}
