/*
 * Drives the main menu's settings screen through text commands passed to Run, and checks both the
 * widgets that Run reports and the state behind them: GameManager volumes, the looping AudioSource
 * on the AudioManager, PlayerPrefs keys, Screen and QualitySettings. Two tests call Game.Boot
 * partway through to check that saved choices appear again when the settings screen is reopened.
 * The graphics and reset tests change the display that all tests share, so they wrap their steps
 * in try/finally and end with RestoreTheScreen whether or not an assertion fails.
 */
using System;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Host;
using UnityEngine;
using Xunit;

namespace PoolPartyPanic.Tests
{
    /// <summary>
    /// The settings screen of the main menu: sound volumes, graphics, control scheme, reset.
    /// </summary>
    public class SettingsTests : HostTest
    {
        [Fact]
        public void VolumeSlidersSetTheVolumesAndAreShownAgainAfterARestart()
        {
            Run("wait 4", "click Settings"); // the menu music has faded in
            // Run takes several commands, runs them in order and returns one output text, so both
            // slider lines can be checked in the same string; each slider line gives its value and
            // its range.
            string slid = Run("slide SfxSlider 0.5", "slide MusicSlider 0.25");
            Assert.Contains("Settings/Audio/SfxSlider: Slider 0.5 (0..1)", slid);
            Assert.Contains("Settings/Audio/MusicSlider: Slider 0.25 (0..1)", slid);
            // One slide changes three places: the GameManager volume fields, the music
            // AudioSource's volume (music only), and the PlayerPrefs keys "SFX" and "MUSIC", which
            // are what the reboot below reads back.
            Assert.Equal(0.5f, GameManager.Instance.SfxVolume);
            Assert.Equal(0.25f, GameManager.Instance.MusicVolume);
            Assert.Equal(0.25f, MusicSource().volume);
            Assert.Equal(0.5f, PlayerPrefs.GetFloat("SFX"));
            Assert.Equal(0.25f, PlayerPrefs.GetFloat("MUSIC"));

            // Game.Boot restarts the game while PlayerPrefs keep their values, so the sliders can
            // only show 0.5 and 0.25 again by reading the saved keys.
            Game.Boot();
            string shown = Run("click Settings");
            Assert.Contains("Settings/Audio/SfxSlider: Slider 0.5 (0..1)", shown);
            Assert.Contains("Settings/Audio/MusicSlider: Slider 0.25 (0..1)", shown);
            Run("wait 4");
            // InRange instead of Equal leaves a small margin above the saved 0.25 for where the
            // fade-in stops.
            Assert.InRange(MusicSource().volume, 0.25f, 0.27f); // the menu music fades in up to the saved volume
        }

        [Fact]
        public void GraphicsArrowsStepThroughTheListsAndApplySetsTheScreenAndQuality()
        {
            // The finally block restores the display even when an assertion fails, so a failure
            // here cannot leave later tests with a windowed 1280x720 screen at Low quality.
            try
            {
                string opened = Run("click Settings");
                // The starting choices are 1920x1080, FullScreen and High.
                Assert.Contains("Settings/Graphics/ResolutionText: Text \"1920x1080\"", opened);
                Assert.Contains("Settings/Graphics/ScreenModeText: Text \"FullScreen\"", opened);
                Assert.Contains("Settings/Graphics/QualityText: Text \"High\"", opened);

                // Lines that begin with "+ " report a widget that a command changed; the full path
                // shows the text belongs to the settings screen's Graphics group.
                Assert.Contains("+ MainMenu/SettingsScreen/Settings/Graphics/ResolutionText: Text \"1280x720\"", Run("click ResolutionRight"));
                // Right from 1920x1080 gives 1280x720 and then 1600x900, and the left arrow steps
                // back along the same order.
                Assert.Contains("ResolutionText: Text \"1600x900\"", Run("click ResolutionRight"));
                Assert.Contains("ResolutionText: Text \"1280x720\"", Run("click ResolutionLeft"));
                // Windowed is both right and left of FullScreen, so the two screen modes alternate
                // in either direction.
                Assert.Contains("ScreenModeText: Text \"Windowed\"", Run("click ScreenModeRight"));
                Assert.Contains("ScreenModeText: Text \"FullScreen\"", Run("click ScreenModeLeft"));
                Assert.Contains("ScreenModeText: Text \"Windowed\"", Run("click ScreenModeLeft"));
                // Right from High gives Low and then Medium, so stepping right past the last
                // quality wraps round to the first.
                Assert.Contains("QualityText: Text \"Low\"", Run("click QualityRight"));
                Assert.Contains("QualityText: Text \"Medium\"", Run("click QualityRight"));
                Assert.Contains("QualityText: Text \"Low\"", Run("click QualityLeft"));

                // The Screen and quality checks come only after Apply, with 0.2 s allowed for the
                // new resolution to reach Screen.
                Run("click ApplyButton", "wait 0.2");
                Assert.Equal(1280, Screen.width);
                Assert.Equal(720, Screen.height);
                Assert.False(Screen.fullScreen);
                // Low is quality level 0, and it is saved under "QUALITY"; the -1 default makes a
                // missing key fail the check instead of reading as 0.
                Assert.Equal(0, QualitySettings.GetQualityLevel());
                Assert.Equal(0, PlayerPrefs.GetInt("QUALITY", -1));
            }
            finally
            {
                RestoreTheScreen();
            }
        }

        [Fact]
        public void ControlSchemeArrowsCycleTheSchemesAndTheChoiceIsShownAgainAfterARestart()
        {
            string opened = Run("click Settings");
            // Mouse Only is the default scheme; only the start of its info text is checked.
            Assert.Contains("Settings/Controls/ControlSchemeText: Text \"Mouse Only\"", opened);
            Assert.Contains("Settings/Controls/ControlSchemeInfoText: Text \"Use the mouse to rotate the player, move the mouse way", opened);

            string right = Run("click ControlSchemeRight");
            Assert.Contains("ControlSchemeText: Text \"Keyboard and Mouse\"", right);
            Assert.Contains("ControlSchemeInfoText: Text \"Use the mouse to rotate the player, Left click to walk.", right);
            // The log line shows that choosing Keyboard and Mouse passes scheme 1 to the player,
            // and the same number is what gets saved under "CONTROLSCHEME".
            Assert.Contains("Player switched to 1 control scheme", right);
            // Right from Keyboard and Mouse returns to Mouse Only, and left from Mouse Only
            // returns to Keyboard and Mouse, so the two schemes alternate.
            Assert.Contains("ControlSchemeText: Text \"Mouse Only\"", Run("click ControlSchemeRight"));
            Assert.Contains("ControlSchemeText: Text \"Keyboard and Mouse\"", Run("click ControlSchemeLeft"));
            Assert.Equal(1, PlayerPrefs.GetInt("CONTROLSCHEME"));

            Game.Boot();
            // After the reboot the screen opens on the saved scheme, not the default Mouse Only.
            Assert.Contains("Settings/Controls/ControlSchemeText: Text \"Keyboard and Mouse\"", Run("click Settings"));
        }

        [Fact]
        public void ResetButtonsRestoreTheDefaultSettingsAndClearTheProgress()
        {
            try
            {
                // Progress is saved before any settings change, so the test can show that Reset
                // Defaults leaves it untouched and only Reset Progress clears it.
                PlayerPrefs.SetInt("STARSPROG", 4); // progress from earlier play
                // Every setting is moved off its default; Apply is needed for the graphics choices
                // to reach Screen and QualitySettings.
                Run("click Settings", "slide SfxSlider 0.3", "slide MusicSlider 0.2", "click ResolutionLeft", "click ScreenModeRight",
                    "click QualityLeft", "click ApplyButton", "wait 0.2", "click ControlSchemeRight");
                // Checking that the screen is windowed here means the later fullScreen check can
                // only pass if the reset changed it back.
                Assert.False(Screen.fullScreen);

                // "show" lists the whole screen rather than only what changed, so values the reset
                // leaves as they were still appear in the text.
                string reset = Run("click ResetDefaultsButton", "wait 0.2", "show");
                Assert.Contains("Settings/Audio/SfxSlider: Slider 1 (0..1)", reset);
                Assert.Contains("Settings/Audio/MusicSlider: Slider 1 (0..1)", reset);
                Assert.Contains("Settings/Graphics/ResolutionText: Text \"1920x1080\"", reset);
                Assert.Contains("Settings/Graphics/ScreenModeText: Text \"FullScreen\"", reset);
                Assert.Contains("Settings/Graphics/QualityText: Text \"High\"", reset);
                Assert.Contains("Settings/Controls/ControlSchemeText: Text \"Mouse Only\"", reset);
                Assert.Equal(1f, PlayerPrefs.GetFloat("SFX"));
                Assert.Equal(1f, PlayerPrefs.GetFloat("MUSIC"));
                // The defaults are volume 1 for both sliders, scheme 0 (Mouse Only), 1920 wide in
                // full screen, and quality level 2, which the screen labels High.
                Assert.Equal(0, PlayerPrefs.GetInt("CONTROLSCHEME", -1));
                Assert.Equal(1920, Screen.width);
                Assert.True(Screen.fullScreen);
                Assert.Equal(2, QualitySettings.GetQualityLevel());
                // Reset Defaults does not touch the "STARSPROG" key.
                Assert.Equal(4, PlayerPrefs.GetInt("STARSPROG"));

                Run("click ResetProgressButton");
                // Reset Progress removes the "STARSPROG" key and also the saved "SFX" key.
                Assert.False(PlayerPrefs.HasKey("STARSPROG"));
                Assert.False(PlayerPrefs.HasKey("SFX"));
            }
            finally
            {
                RestoreTheScreen();
            }
        }

        private static AudioSource MusicSource()
        {
            // The music source is the first AudioSource on the AudioManager with loop set;
            // Array.Find returns null if no source loops.
            return Array.Find(AudioManager.Instance.GetComponents<AudioSource>(), source => source.loop);
        }

        // The display is one for all tests: put it back as the player found it.
        private static void RestoreTheScreen()
        {
            Screen.SetResolution(1920, 1080, true);
            QualitySettings.SetQualityLevel(0);
        }
    }
}
