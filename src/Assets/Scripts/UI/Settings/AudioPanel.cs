/*
 * Binds the sound-effect and music sliders to the volumes held by GameManager, and sets both to
 * full volume when the SettingsPanel raises its reset event. Each slider is optional; a missing
 * one is skipped in setup and in reset.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.UI.Settings;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace PoolPartyPanic.Assets.Scripts.UI.Settings
{
    public class AudioPanel : MonoBehaviour
    {
        [SerializeField]
        private SettingsPanel _settingsPanel;
        [SerializeField]
        private Slider _sfxSlider;
        [SerializeField]
        private Slider _musicSlider;

        private void Start()
        {
            GameManager gameManager = GameManager.Instance;
            if (_sfxSlider)
            {
                _sfxSlider.minValue = 0;
                _sfxSlider.maxValue = 1;
                _sfxSlider.wholeNumbers = false;
                // The stored volume is loaded before the listener is added, so loading it does not
                // write it straight back.
                _sfxSlider.value = gameManager.SfxVolume;
                _sfxSlider.onValueChanged.AddListener(OnSfxVolumeChanged);
            }
            if (_musicSlider)
            {
                _musicSlider.minValue = 0;
                _musicSlider.maxValue = 1;
                _musicSlider.wholeNumbers = false;
                _musicSlider.value = gameManager.MusicVolume;
                _musicSlider.onValueChanged.AddListener(OnMusicVolumeChanged);
            }
            if (_settingsPanel)
            {
                // Removed again in OnDestroy; if the SettingsPanel outlives this panel, it would
                // otherwise call into a destroyed component.
                _settingsPanel.SettingsResetToDefaultEvent += OnSettingsResetToDefaultEvent;
            }
        }

        private void OnDestroy()
        {
            if (_settingsPanel)
            {
                _settingsPanel.SettingsResetToDefaultEvent -= OnSettingsResetToDefaultEvent;
            }
        }

        private void OnMusicVolumeChanged(float musicVolume)
        {
            MonoSingleton<GameManager>.Instance.MusicVolume = musicVolume;
        }

        private void OnSfxVolumeChanged(float sfxVolume)
        {
            MonoSingleton<GameManager>.Instance.SfxVolume = sfxVolume;
        }

        /// <summary>
        /// Full volume is 1, the top of the 0 to 1 slider range. GameManager is also written
        /// directly, so it gets 1 even when the slider already holds 1 and raises no change.
        /// </summary>
        private void OnSettingsResetToDefaultEvent()
        {
            if (_sfxSlider)
            {
                _sfxSlider.value = 1;
                MonoSingleton<GameManager>.Instance.SfxVolume = 1;
            }
            if (_musicSlider)
            {
                _musicSlider.value = 1;
                MonoSingleton<GameManager>.Instance.MusicVolume = 1;
            }
        }
    }
}
