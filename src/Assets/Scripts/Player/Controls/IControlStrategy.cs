namespace PoolPartyPanic.Assets.Scripts.Player.Controls
{
    /// <summary>
    /// Turns the input of one control scheme into player actions
    /// </summary>
    public interface IControlStrategy
    {
        /// <summary>
        /// Called every frame to act on the input
        /// </summary>
        void CheckForInput(Player player);

        /// <summary>
        /// The labels of the keys, for the on-screen hints
        /// </summary>
        KeyBindings GetKeys();
    }
}
