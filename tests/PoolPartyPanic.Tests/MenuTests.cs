/*
 * Drives the main menu through the shared test host's text commands. It checks the buttons and
 * version text, moves to the settings screen and back, waits for the menu music to be reported,
 * then clicks Quit and expects the runner to record the quit.
 */
using Xunit;

namespace PoolPartyPanic.Tests
{
    public class MenuTests : HostTest
    {
        [Fact]
        public void MainMenuSwitchesToSettingsAndBackPlaysItsMusicAndQuits()
        {
            string menu = Run("show");
            Assert.Contains("MainMenu/MainScreen/Play: Button [on]", menu);
            Assert.Contains("MainMenu/MainScreen/Settings: Button [on]", menu);
            Assert.Contains("MainMenu/MainScreen/Quit: Button [on]", menu);
            Assert.Contains("MainMenu/Version: Text \"Version 0.5.16\"", menu);

            string settings = Run("click Settings");
            // Clicking Settings must report Play with a leading minus and Back with a plus.
            // Clicking Back must report the reverse.
            Assert.Contains("- MainMenu/MainScreen/Play: Button [on]", settings);
            Assert.Contains("+ MainMenu/SettingsScreen/Back: Button [on]", settings);

            string back = Run("click Back");
            Assert.Contains("+ MainMenu/MainScreen/Play: Button [on]", back);
            Assert.Contains("- MainMenu/SettingsScreen/Back: Button [on]", back);

            Run("wait 2");
            Assert.Contains("♪ MenuBackground volume", Output);

            Assert.Contains("the game quit", Run("click Quit"));
            Assert.True(Runner.Quit);
        }
    }
}
