/*
 * Sound settings tied to one specific guest animation event.
 */
namespace PoolPartyPanic.Assets.Scripts.Sounds
{
    [System.Serializable]
    public class GuestAnimationEventInfo : AnimationEventInfo
    {
        public GuestAnimationEvent GuestAnimationEvent;
    }
}
