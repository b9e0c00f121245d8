// Stand-in for the Unity engine, not Unity's code: Debug (log lines on Console.Out; drawing is a no-op) and MissingReferenceException.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(Line(message));
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("WARNING: " + Line(message));
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("ERROR: " + Line(message));
        }

        /// <summary>
        /// Empty here, unlike Unity, which draws the line in the Scene view for the given duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f)
        {
        }

        private static string Line(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }
}
