/*
 * Tints the sun light each frame according to the in-game time of day. From DayStartTimeInMinutes
 * to noon (720 minutes), the colour moves linearly from the start colour to the afternoon colour.
 * From noon to DayStopTimeInMinutes, it moves from the afternoon colour to the end-of-day colour.
 * Nothing changes while the game is paused or when no scene config is registered. When the scene
 * config has no SunLight yet, this component registers itself as that light.
 */
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level
{
    [RequireComponent(typeof(Light))]
    public class DayNightCycle : MonoBehaviour
    {
        private Light _sun;
        private SceneConfig _sceneConfig;
        private GameTimeManager _gameTimeManager;

        private Color _colorStep;
        private Color _newColor;

        private void Start()
        {
            _sun = GetComponent<Light>();
            _gameTimeManager = MonoSingleton<GameTimeManager>.Instance;
            _sceneConfig = MonoSingleton<SceneManager>.Instance
                                                      .CurrentSceneInfo;

            // Without a registered scene config this component stays inert, and Update checks the
            // same field.
            if (_sceneConfig == null)
            {
                return;
            }

            // The light shows the morning colour from the first frame, before Update runs.
            _sun.color = _sceneConfig.DayConfig.DayStartSunColor;
            if (_sceneConfig.DayConfig.SunLight == null)
            {
                MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.DayConfig.SunLight = this;
            }
        }

        private void Update()
        {
            if (MonoSingleton<GameManager>.Instance.Paused)
            {
                return;
            }

            if (_sceneConfig == null)
            {
				return;
            }

            float currentDayProgression = _gameTimeManager.CurrentTimeOfDay;

            // 720 minutes is noon, where the morning fade switches to the afternoon fade.
            if (currentDayProgression < 720) // 12 hours * 60 minutes
            {
                // The colour change per in-game minute. For example, with a start at 540, the fade
                // spans 180 minutes, so at 630 (10:30) the factor is 90 minutes and the colour
                // lies halfway between the start colour and the afternoon colour. Times before the
                // start give a negative factor, which extrapolates past the start colour.
                _colorStep = (
                                     _sceneConfig.DayConfig.AfternoonSunColor -
                                     _sceneConfig.DayConfig.DayStartSunColor
                                 ) / (720 -
                                         _sceneConfig.DayConfig.DayStartTimeInMinutes);
                _newColor = _sceneConfig.DayConfig.DayStartSunColor +
                            _colorStep *
                            (_gameTimeManager.CurrentTimeOfDay -
                                _sceneConfig.DayConfig.DayStartTimeInMinutes);
            }
            else
            {
                // With a stop at 1080, the afternoon fade spans 360 minutes, so at 900 (15:00) the
                // colour lies halfway between the afternoon colour and the end-of-day colour.
                // Times after the stop extrapolate past the end colour.
                _colorStep = (
                                     _sceneConfig.DayConfig.EndOfDaySunColor -
                                     _sceneConfig.DayConfig.AfternoonSunColor
                                 ) / (_sceneConfig.DayConfig.DayStopTimeInMinutes -
                                         720);
                _newColor = _sceneConfig.DayConfig.AfternoonSunColor +
                            _colorStep *
                            (_gameTimeManager.CurrentTimeOfDay - 720);
            }

            // The interpolated colour is assigned as it is, without clamping.
            _sun.color = _newColor;
        }
    }
}
