/*
 * Holds the serializable settings for one level's day. These are the real gameplay length in
 * seconds, the in-game start and stop times in minutes since midnight, three sun colours for
 * morning, noon and evening, and the light that DayNightCycle drives.
 */
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Config
{
    [System.Serializable]
    public class DayConfig
    {
        /// <summary>
        /// The inspector limits this to 0 to 600 seconds; the default is 300, which is five
        /// minutes.
        /// </summary>
        [Range(0, 10 * 60)]
        public int GameplayDurationInSeconds = 5 * 60;

        /// <summary>
        /// Minutes since midnight: 9 * 60 = 540 is 09:00 and 18 * 60 = 1080 is 18:00.
        /// </summary>
        public int DayStartTimeInMinutes = 9 * 60;
        public int DayStopTimeInMinutes = 18 * 60;

        public Color DayStartSunColor =
            Calculator.ConvertRgbaToColor(255, 183, 134, 255);

        public Color AfternoonSunColor =
            Calculator.ConvertRgbaToColor(255, 244, 243, 255);

        public Color EndOfDaySunColor =
            Calculator.ConvertRgbaToColor(255, 50, 26, 255);

        /// <summary>
        /// Filled in at runtime by SceneConfig.Start or DayNightCycle.Start when it is still null.
        /// </summary>
        public DayNightCycle SunLight { get; set; }
    }
}
