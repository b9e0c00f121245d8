/*
 * Names the two display modes: full screen or windowed.
 */
namespace PoolPartyPanic.Assets.Scripts.UI.Settings.Gaphics
{
    public enum ScreenMode
    {
        FullScreen,
        Windowed
    }
}
