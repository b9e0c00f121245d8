/*
 * Lets the player choose resolution, screen mode and quality, and holds the choices as pending
 * values. They reach the screen only when Apply is pressed or when the SettingsPanel raises its
 * reset event. Start reads the current resolution, the full-screen flag and the saved quality
 * index. Arrow buttons then cycle each choice and refresh the labels, and a coroutine applies
 * screen mode first, then resolution and quality. The pending choices are static fields, so every
 * instance shares them and they outlive this panel.
 */
using System.Collections;
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.UI.Settings;
using PoolPartyPanic.Assets.Scripts.UI.Settings.Gaphics;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace PoolPartyPanic.Assets.Scripts.UI.Settings
{ 
    public class GraphicsPanel : MonoBehaviour
    {
        [SerializeField]
        private SettingsPanel _settingsPanel;
        private static Quality _currentQuality = Quality.High;

        private static int _currentResolution;
        private static ScreenMode _currentScreenMode;


        //UI elements		
        [SerializeField]
        private Button _applyButton;
        [SerializeField, Header("Quality")]
        private Button _toggleQualityLeftButton;
        [SerializeField]
        private Button _toggleQualityRightButton;
        [SerializeField]
        private Text QualityText;
        [SerializeField, Header("Screen Mode")]
        private Button _toggleScreenModeLeftButton;
        [SerializeField]
        private Button _toggleScreenModeRightButton;
        [SerializeField]
        private Text ScreenModeText;
        [SerializeField, Header("Resolution")]
        private Button _toggleResolutionLeftButton;
        [SerializeField]
        private Button _toggleResolutionRightButton;
        [SerializeField]
        private Text ResolutionText;

        /// <summary>
        /// Snapshot of Screen.resolutions taken in Start; reset and the apply coroutine read sizes
        /// from it.
        /// </summary>
        private Resolution[] _resolutions;

        // Use this for initialization
        void Start()
        {
            _resolutions = Screen.resolutions;
            // FindIndex gives -1 when the current screen size is not in the list, and Max turns
            // that into 0, the first entry.
            _currentResolution = System.Math.Max(0, System.Array.FindIndex(_resolutions, r => r.width == Screen.width && r.height == Screen.height));
            _currentScreenMode = Screen.fullScreen ? ScreenMode.FullScreen : ScreenMode.Windowed;
            if (_settingsPanel != null)
            {
                _settingsPanel.SettingsResetToDefaultEvent += OnSettingsResetToDefaultEvent;
            }

            // These buttons and the three texts are used without null checks, so each must be
            // assigned.
            _toggleResolutionLeftButton.onClick.AddListener(() => UpdateResolution(true));
            _toggleResolutionRightButton.onClick.AddListener(() => UpdateResolution(false));

            // Screen mode has only two values, so both arrows do the same toggle.
            _toggleScreenModeLeftButton.onClick.AddListener(UpdateScreenMode);
            _toggleScreenModeRightButton.onClick.AddListener(UpdateScreenMode);

            _toggleQualityLeftButton.onClick.AddListener(() => UpdateQuality(true));
            _toggleQualityRightButton.onClick.AddListener(() => UpdateQuality(false));

            _applyButton.onClick.AddListener(delegate ()
            {
                // Apply stores only the quality index in SaveManager; resolution and screen mode
                // are applied but not stored there.
                MonoSingleton<SaveManager>.Instance.QualityIndex = (int)_currentQuality;
                StartCoroutine(WaitForScreenChange());
            });
            // The saved index replaces any quality left in the static field by an earlier panel.
            _currentQuality = (Quality)MonoSingleton<SaveManager>.Instance.QualityIndex;
            UpdateTexts();
        }

        /// <summary>
        /// Chooses the last resolution in the list, High quality and full screen, and applies them
        /// at once instead of waiting for Apply.
        /// </summary>
        void OnSettingsResetToDefaultEvent()
        {
            _currentResolution = _resolutions.Length - 1;
            _currentQuality = Quality.High;
            _currentScreenMode = ScreenMode.FullScreen;
            UpdateTexts();
            StartCoroutine(WaitForScreenChange());
        }

        private void UpdateTexts()
        {
            ResolutionText.text = string.Format("{0}x{1}", Screen.resolutions[_currentResolution].width, Screen.resolutions[_currentResolution].height);
            ScreenModeText.text = _currentScreenMode.ToString();
            QualityText.text = _currentQuality.ToString();
        }

        /// <summary>
        /// With four resolutions, left from 0 goes to 3 and right from 3 goes to 0; nothing is
        /// applied here.
        /// </summary>
        private void UpdateResolution(bool left)
        {
            if (left)
            {
                _currentResolution--;
                if (_currentResolution < 0)
                {
                    _currentResolution = Screen.resolutions.Length - 1;
                }
            }
            else
            {
                _currentResolution++;
                if (_currentResolution >= Screen.resolutions.Length)
                {
                    _currentResolution = 0;
                }
            }
            UpdateTexts();
        }

        private void UpdateScreenMode()
        {
            if (_currentScreenMode == ScreenMode.FullScreen)
            {
                _currentScreenMode = ScreenMode.Windowed;
            }
            else
            {
                _currentScreenMode = ScreenMode.FullScreen;
            }
            ScreenModeText.text = _currentScreenMode.ToString();
        }

        /// <summary>
        /// Cycles Low, Medium, High in a ring: right from High goes to Low, and left from Low goes
        /// to High.
        /// </summary>
        private void UpdateQuality(bool left)
        {
            switch (_currentQuality)
            {
                case Quality.Low:
                    _currentQuality = (left ? Quality.High : Quality.Medium);
                    break;
                case Quality.Medium:
                    _currentQuality = (left ? Quality.Low : Quality.High);
                    break;
                case Quality.High:
                    _currentQuality = (left ? Quality.Medium : Quality.Low);
                    break;
                default:
                    break;
            }
            UpdateTexts();
        }

        /// <summary>
        /// The size is read before the yields. Full screen is switched first, two end-of-frame
        /// waits pass, and only then is SetResolution called with the current Screen.fullScreen.
        /// </summary>
        IEnumerator WaitForScreenChange()
        {
            int width = _resolutions[_currentResolution].width;
            int height = _resolutions[_currentResolution].height;

            Screen.fullScreen = _currentScreenMode == ScreenMode.FullScreen;

            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            Screen.SetResolution(width, height, Screen.fullScreen);
            // The Quality value is cast to a quality-level index, so its numeric values must match
            // the project's quality levels; false tells Unity not to apply expensive changes.
            QualitySettings.SetQualityLevel((int)_currentQuality, false);

            UpdateTexts();
        }

        private void OnDestroy()
        {
            if (_settingsPanel != null)
            {
                _settingsPanel.SettingsResetToDefaultEvent -= OnSettingsResetToDefaultEvent;
            }
        }
    }
}
