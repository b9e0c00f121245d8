/*
 * Soaker decorator that adds nothing beyond forwarding to its parent.
 */
namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker.Components
{
    public class SplashComponent : AbstractSoakerDecorator
    {
    }
}
