/*
 * Sound settings tied to one specific player animation event.
 */
namespace PoolPartyPanic.Assets.Scripts.Sounds
{
    [System.Serializable]
    public class PlayerAnimationEventInfo : AnimationEventInfo
    {
        public PlayerAnimationEvent PlayerAnimationEvent;
    }
}
