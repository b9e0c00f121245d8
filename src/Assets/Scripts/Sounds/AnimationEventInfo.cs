/*
 * Sound clips, selection mode and play position for one animation event.
 */
using System.Collections.Generic;

namespace PoolPartyPanic.Assets.Scripts.Sounds
{
    [System.Serializable]
    public class AnimationEventInfo
    {
        public EventAudioType EventAudioType;
        public List<AudioClipInfo> AudioClipInfos;
        public int LastPlayedClipIndex { set; get; } = -1;
    }
}
