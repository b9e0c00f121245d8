/*
 * Names the two control schemes the game distinguishes.
 */
namespace PoolPartyPanic.Assets.Scripts.Player.Controls
{
    public enum ControlScheme
    {
        MouseOnly,
        KeyboardMouse
    }
}
