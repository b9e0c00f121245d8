// Stand-in for the Unity engine, not Unity's code: Input (keys, mouse buttons, mouse position; fed by the host) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        private static readonly bool[] s_Mouse = new bool[3];
        private static readonly bool[] s_MouseDown = new bool[3];
        private static readonly bool[] s_MouseUp = new bool[3];
        private static Vector3 s_MousePosition;

        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
        public static bool GetMouseButton(int button) { return s_Mouse[button]; }
        public static bool GetMouseButtonDown(int button) { return s_MouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return s_MouseUp[button]; }

        // The only button the game asks for is "Pause" (Escape).
        public static bool GetButtonDown(string buttonName)
        {
            return buttonName == "Pause" && GetKeyDown(KeyCode.Escape);
        }

        // stand-in: holds (down) or releases a key; GetKeyDown/Up see the change during the next frame.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down == s_Held.Contains(key)) return;
            if (down) { s_Held.Add(key); s_Down.Add(key); }
            else { s_Held.Remove(key); s_Up.Add(key); }
        }

        // stand-in: holds or releases a mouse button (0 left, 1 right, 2 middle).
        public static void SetMouseButton(int button, bool down)
        {
            if (down == s_Mouse[button]) return;
            s_Mouse[button] = down;
            if (down) s_MouseDown[button] = true;
            else s_MouseUp[button] = true;
        }

        // stand-in: moves the mouse to a screen point (pixels, 0,0 bottom left).
        public static void SetMousePosition(Vector3 position)
        {
            s_MousePosition = position;
        }

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            for (int i = 0; i < 3; i++) s_MouseDown[i] = s_MouseUp[i] = false;
        }

        internal static void Reset()
        {
            EndFrame();
            s_Held.Clear();
            for (int i = 0; i < 3; i++) s_Mouse[i] = false;
            s_MousePosition = Vector3.zero;
        }
    }
}
