namespace PoolPartyPanic.Assets.Scripts.Level.Interactable
{
    /// <summary>
    /// Something that interacts with an <see cref="IInteractable"/> (the player, a guest)
    /// </summary>
    public interface IInteractor
    {
    }
}
