using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Guest.Config;
using PoolPartyPanic.Assets.Scripts.Manager;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Utils
{
    /// <summary>
    /// Math helpers shared by the game
    /// </summary>
    public static class Calculator
    {
        /// <summary>
        /// Converts colour components from 0..255 to a <see cref="Color"/>
        /// </summary>
        public static Color ConvertRgbaToColor(float r, float g, float b, float a)
        {
            // 255 maps to 1, so (255, 128, 0, 255) gives about (1, 0.502, 0, 1).
            return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }

        /// <summary>
        /// Maps <paramref name="value"/> linearly from one range to another (no clamping; either range may be reversed)
        /// </summary>
        public static float Map(float value, float fromMin, float fromMax, float toMin, float toMax)
        {
            // Map(25, 0, 100, 0, 1) is 0.25 and Map(150, 0, 100, 0, 1) is 1.5. Equal fromMin and
            // fromMax divide by zero.
            return toMin + (value - fromMin) * (toMax - toMin) / (fromMax - fromMin);
        }

        /// <summary>
        /// Returns the index of the chance in which <paramref name="roll"/> (0 up to the sum of the chances) falls
        /// </summary>
        public static int ChooseWeightedIndex(float roll, float[] chances)
        {
            float cumulative = 0f;
            // Stays 0 when no chance is positive, so an empty array also yields 0.
            int lastPossible = 0;

            for (int i = 0; i < chances.Length; i++)
            {
                // Zero or negative chances are never chosen and add nothing to the sum.
                if (chances[i] <= 0f)
                    continue;

                cumulative += chances[i];
                lastPossible = i;

                // With chances {2, 0, 3}, a roll of 1.9 gives 0, a roll of 2 gives 2, and a roll
                // of 5 or more also gives 2.
                if (roll < cumulative)
                    return i;
            }

            // the roll hit the sum of the chances itself
            return lastPossible;
        }

        /// <summary>
        /// Samples a random point of the NavMesh area <paramref name="area"/> between the guest's minimum and maximum action distance around <paramref name="centre"/>
        /// </summary>
        public static NavMeshHit GetRandomPosition(AbstractGuest guest, int area, Vector3 centre)
        {
            MovementConfig movement = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.MovementConfig;

            // A uniform angle and a uniform distance place points more densely near the minimum
            // radius than near the maximum.
            double angle = Random.Range(0f, 2f * (float)System.Math.PI);
            float distance = Random.Range(movement.MinimumActionDistance, movement.MaximumActionDistance);
            Vector3 point = centre + new Vector3((float)System.Math.Cos(angle), 0f, (float)System.Math.Sin(angle)) * distance;

            NavMeshHit hit;
            // Only NavMesh area number area is searched (bit 1 << area), within
            // MaximumActionDistance of the point. The success result is dropped, so callers see a
            // miss only through hit.hit.
            NavMesh.SamplePosition(point, out hit, movement.MaximumActionDistance, 1 << area);
            return hit;
        }
    }
}
