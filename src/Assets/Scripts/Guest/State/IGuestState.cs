using System.Collections;

namespace PoolPartyPanic.Assets.Scripts.Guest.State
{
    /// <summary>
    /// A guest behaviour, performed as a coroutine on the guest; it hands over through the guest's state controller
    /// </summary>
    public interface IGuestState
    {
        IEnumerator Perform(Guest guest);

        GuestStates GetState();
    }
}
