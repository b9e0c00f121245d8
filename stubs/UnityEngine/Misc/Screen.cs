// Stand-in for the Unity engine, not Unity's code: Screen and Resolution (a fixed 1920x1080 display), QualitySettings and Cursor, which only remember what they are given.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        private static readonly Resolution[] All =
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 },
        };

        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        public static Resolution[] resolutions
        {
            get { return (Resolution[])All.Clone(); }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        private static int _level;

        public static int GetQualityLevel()
        {
            return _level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            _level = index;
        }
    }

    public enum CursorMode
    {
        Auto = 0,
    }

    public static class Cursor
    {
        // stand-in: the texture last given to SetCursor (null = the system cursor).
        public static Texture2D texture { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
        }
    }
}
