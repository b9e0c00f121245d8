/*
 * Builds the settings content under a given parent and returns its root, which carries the
 * SettingsPanel. The audio, graphics and controls sub-panels each get that SettingsPanel plus
 * their sliders, buttons and texts, set by field name. The two reset buttons call the
 * SettingsPanel directly.
 */
using PoolPartyPanic.Assets.Scripts.UI.Settings;
using UnityEngine;
using UnityEngine.UI;

namespace PoolPartyPanic.Host
{
    /// <summary>
    /// The settings panel's content (sound, graphics, control scheme, reset), as the Menu scene and the level's pause menu hold it.
    /// </summary>
    public static class SettingsBuilder
    {
        /// <summary>
        /// Works with any parent, so the menu and the pause menu share one layout; the caller gets
        /// the root to place or hide.
        /// </summary>
        public static GameObject Build(Transform parent)
        {
            GameObject root = Host.Build.UIObject("Settings", parent);
            SettingsPanel settings = Host.Build.Add<SettingsPanel>(root);

            GameObject audio = Host.Build.UIObject("Audio", root.transform);
            // Both volume sliders run from 0 to 1 and start at 1.
            Slider sfx = Host.Build.Slider("SfxSlider", audio.transform, 0f, 1f, 1f);
            Slider music = Host.Build.Slider("MusicSlider", audio.transform, 0f, 1f, 1f);
            Host.Build.Add<AudioPanel>(audio, ("_settingsPanel", settings), ("_sfxSlider", sfx), ("_musicSlider", music));

            // GraphicsPanel and ControlSettingsPanel add their buttons' listeners themselves.
            Transform graphics = Host.Build.UIObject("Graphics", root.transform).transform;
            // Each setting is built as a left button, a text and a right button in that order, and
            // every text starts empty.
            Host.Build.Add<GraphicsPanel>(graphics.gameObject,
                ("_settingsPanel", settings),
                ("_toggleResolutionLeftButton", Host.Build.Button("ResolutionLeft", graphics)),
                ("ResolutionText", Host.Build.Text("ResolutionText", graphics, "")),
                ("_toggleResolutionRightButton", Host.Build.Button("ResolutionRight", graphics)),
                ("_toggleScreenModeLeftButton", Host.Build.Button("ScreenModeLeft", graphics)),
                ("ScreenModeText", Host.Build.Text("ScreenModeText", graphics, "")),
                ("_toggleScreenModeRightButton", Host.Build.Button("ScreenModeRight", graphics)),
                ("_toggleQualityLeftButton", Host.Build.Button("QualityLeft", graphics)),
                ("QualityText", Host.Build.Text("QualityText", graphics, "")),
                ("_toggleQualityRightButton", Host.Build.Button("QualityRight", graphics)),
                ("_applyButton", Host.Build.Button("ApplyButton", graphics)));

            Transform controls = Host.Build.UIObject("Controls", root.transform).transform;
            // The controls follow the same left, text, right pattern, plus an info text, also
            // starting empty.
            Host.Build.Add<ControlSettingsPanel>(controls.gameObject,
                ("_settingsPanel", settings),
                ("_toggleLeftButton", Host.Build.Button("ControlSchemeLeft", controls)),
                ("_selectControlSchemeText", Host.Build.Text("ControlSchemeText", controls, "")),
                ("_toggleRightButton", Host.Build.Button("ControlSchemeRight", controls)),
                ("_controlSchemeInfoText", Host.Build.Text("ControlSchemeInfoText", controls, "")));

            // These are two separate resets: one restores default settings and the other calls
            // ResetPlayerPreffs on the same panel.
            Host.Build.Button("ResetDefaultsButton", root.transform, settings.ResetToDefaultSettings);
            Host.Build.Button("ResetProgressButton", root.transform, settings.ResetPlayerPreffs);
            return root;
        }
    }
}
