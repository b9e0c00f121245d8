/*
 * Moves the sun icon along a parabola as gameplay time runs from day start to day stop. The time
 * maps to 0..1, then to x in -100..100, and y = Apex·x² + CenterY. With the defaults, x = ±100
 * gives y = -25 and x = 0 gives -45. Time is overwritten every frame.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace PoolPartyPanic.Assets.Scripts.UI.Hud
{
    public class SunIntencityMeter : MonoBehaviour
    {
        public Image SunIcon;
        public float CenterY = -45;
        public float Apex = 0.002f;

        [Range(0.0f, 1.0f)]
        public float Time;

        private void LateUpdate()
        {
            Time = Calculator.Map(HudManager.Instance.GameplayTime,
                SceneManager.Instance.CurrentSceneInfo.DayConfig.DayStartTimeInMinutes,
                SceneManager.Instance.CurrentSceneInfo.DayConfig.DayStopTimeInMinutes,
                0,
                1
            );

            // calculate x coordinate for the new position
            var x = Calculator.Map(Time, 0, 1, -100, 100);

            var y = Apex * (float)System.Math.Pow(x, 2) + CenterY;

            SunIcon.transform.localPosition = new Vector3(x, y);
        }
    }
}
