// Stand-in for the Unity engine, not Unity's code: Application.Quit, which only raises a flag the host's loop reads.
namespace UnityEngine
{
    public static class Application
    {
        // stand-in: set by Quit(); the host stops when it is true.
        public static bool QuitRequested;

        public static void Quit()
        {
            QuitRequested = true;
        }
    }
}
