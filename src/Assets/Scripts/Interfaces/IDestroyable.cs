namespace PoolPartyPanic.Assets.Scripts.Interfaces
{
    /// <summary>
    /// A plain object that subscribed to managers' events and must be torn down explicitly
    /// </summary>
    public interface IDestroyable
    {
        /// <summary>
        /// Unsubscribes from everything the object subscribed to
        /// </summary>
        void Destroy();
    }
}
