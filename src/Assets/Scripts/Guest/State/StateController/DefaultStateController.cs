/*
 * A concrete controller using AbstractStateController's behaviour unchanged.
 */
namespace PoolPartyPanic.Assets.Scripts.Guest.State.StateController
{
    public class DefaultStateController : AbstractStateController
    {
        public DefaultStateController(Guest guest) : base(guest)
        {
        }
    }
}
