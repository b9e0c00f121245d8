using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Utils
{
    /// <summary>
    /// The project's logger: writes a composite format, prefixed with whom the message regards, to the Unity console
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Who a log message is meant for
        /// </summary>
        public enum Regards
        {
            Development,
            Design
        }

        public static void Info(Regards regards, string format, params object[] args)
        {
            Debug.Log(Format(regards, format, args));
        }

        public static void Warn(Regards regards, string format, params object[] args)
        {
            Debug.LogWarning(Format(regards, format, args));
        }

        public static void Error(Regards regards, string format, params object[] args)
        {
            Debug.LogError(Format(regards, format, args));
        }

        private static string Format(Regards regards, string format, object[] args)
        {
            return string.Format("[{0}] {1}", regards, string.Format(format, args));
        }
    }
}
