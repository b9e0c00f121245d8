using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker
{
    public class AbstractSoakerDecorator : AbstractSoakerComponent
    {
        protected AbstractSoakerComponent Parent;

        public override void PickUp()
        {
            if (MonoSingleton<GameManager>.Instance.Player.Interactions.CurrentPickup is AbstractSoakerComponent parent)
            {
                Parent = (AbstractSoakerComponent)parent;
                MonoSingleton<GameManager>.Instance.Player.Interactions.PickupablePickUp = this;
                base.PickUp();
            }
        }
    }
}
