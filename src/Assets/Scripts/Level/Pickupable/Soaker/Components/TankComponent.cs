/*
 * Soaker attachment that adds TankVolume to the reported volume and raises the parent's MaxVolume
 * by MaxVolumeIncrease while attached.
 */
namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker.Components
{
    public class TankComponent: AbstractSoakerDecorator
    {
        public float MaxVolumeIncrease = 150;
        public float TankVolume;

        public override float GetVolume() => TankVolume + Parent.GetVolume();

        public override void PickUp()
        {
            base.PickUp();
            // Raised only when the pickup succeeded.
            if (IsPickedUp) Parent.MaxVolume += MaxVolumeIncrease;
        }

        public override void Drop()
        {
            base.Drop();
            Parent.MaxVolume -= MaxVolumeIncrease;
        }
    }
}
