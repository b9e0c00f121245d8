namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable
{
    /// <summary>
    /// Something the player can pick up, carry, use and drop
    /// </summary>
    public interface IPickupable
    {
    }
}
