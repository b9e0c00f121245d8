/*
 * Attachment that wraps the soaker the player already holds. Picking it up stores that soaker as
 * Parent, and use, volume and usability are then forwarded to Parent, while dropping drops both.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker
{
    public class AbstractSoakerDecorator : AbstractSoakerComponent
    {
        protected AbstractSoakerComponent Parent;

        public override void PickUp()
        {
            // Pickup does nothing unless the current pickup is a soaker; if it is, the player's
            // PickupablePickUp then points at this decorator.
            if (MonoSingleton<GameManager>.Instance.Player.Interactions.CurrentPickup is AbstractSoakerComponent parent)
            {
                Parent = parent;
                MonoSingleton<GameManager>.Instance.Player.Interactions.PickupablePickUp = this;
                base.PickUp();
            }
        }

        public override void Drop()
        {
            base.Drop();
            Parent.Drop();
        }

        public override void StartUsing()
        {
            Parent.StartUsing();
        }

        public override void StopUsing()
        {
            Parent.StopUsing();
        }

        public override bool CanBeUsed() => Parent.CanBeUsed();

        public override float GetVolume() => Parent.GetVolume();
    }
}
