namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker.Components
{
    public class SplashComponent : AbstractSoakerDecorator
    {
        
        public override void StartUsing()
        {
            Parent.StartUsing();
        }
        
        public override void StopUsing()
        {
            Parent.StopUsing();
        }
    }
}
