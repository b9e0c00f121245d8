/*
 * Drives level 2 of the game through typed commands and checks what the console prints. It covers
 * the targets panel shown paused on load, the three-two-one-go countdown that gates player input,
 * the day clock and sun colour over a whole day with its closing ticks, the pause menu and its
 * screens, and the bug report form. Every test starts with LoadLevelTwo, and the day only runs
 * after ContinueButton is clicked. The bug report test runs ReceiveMail on a background thread as
 * a one-session SMTP server and points the game at it through environment variables.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PoolPartyPanic.Assets.Scripts.Manager;
using UnityEngine;
using Xunit;

namespace PoolPartyPanic.Tests
{
    public class LevelDayTests : HostTest
    {
        /// <summary>
        /// The loaded level's day clock; the tests expect 540 at the start of the day and 1080 at
        /// its end.
        /// </summary>
        private static float Clock
        {
            get { return GameTimeManager.Instance.CurrentTimeOfDay; }
        }

        /// <summary>From the main menu through the level select (its music faded in) into level 2 (240 s day); returns what the load printed.</summary>
        private string LoadLevelTwo()
        {
            // The first wait covers the level select loading and its music fading in. The second
            // covers loading the level, after which the targets panel is up and the game is
            // paused.
            return Run("click Play", "wait 4", "click MiddleLevelButton", "wait 2");
        }

        [Fact]
        public void LevelTwoShowsItsTargetsPausedThenCountsDownAndStarts()
        {
            // Run returns only what these commands printed, so the panel lines must appear during
            // the load itself.
            string panel = LoadLevelTwo();
            Assert.Contains("+ ScoreScreen/Modal/TargetsPanel/SatisfactionText: Text \"Reach 60% guest satisfaction\"", panel);
            Assert.Contains("+ ScoreScreen/Modal/TargetsPanel/Target1Text: Text \"Put sunscreen on 3 guests\"", panel);
            Assert.Contains("+ ScoreScreen/Modal/TargetsPanel/Target2Text: Text \"Let fewer than 2 guests catch fire\"", panel);
            Assert.Contains("+ ScoreScreen/Modal/TargetsPanel/Target3Text: Text \"Go down the slide exactly 1 time\"", panel);
            Assert.Contains("Player has paused the game", panel);
            // Two more seconds while paused show no HUD and leave the clock at its start value, so
            // nothing runs before Continue.
            Assert.DoesNotContain("Hud/", Run("wait 2", "show"));
            Assert.Equal(540f, Clock);

            string go = Run("click ContinueButton");
            Assert.Contains("Player has unpaused the game", go);
            Assert.Contains("♪ Countdown volume 1", go);
            Assert.Contains("+ Hud/Countdown: Image CountdownThree", go);
            // Each countdown image holds for about a second; the extra 0.1 s gives a margin past
            // the first step.
            Assert.Contains("+ Hud/Countdown: Image CountdownTwo", Run("wait 1.1"));
            Assert.Contains("+ Hud/Countdown: Image CountdownOne", Run("wait 1"));
            // Input stays off through One and turns on only when Go appears; Go is removed within
            // the next two seconds.
            Assert.False(GameManager.Instance.Player.InputController.CheckInput);
            Assert.Contains("+ Hud/Countdown: Image CountdownGo", Run("wait 1"));
            Assert.True(GameManager.Instance.Player.InputController.CheckInput);
            Assert.Contains("- Hud/Countdown: Image CountdownGo", Run("wait 2"));
            // Checked against the whole console since boot, so it holds whichever earlier step
            // started the level music.
            Assert.Contains("♪ TropicalBackground", Output);
        }

        [Fact]
        public void ClockRunsNineToSixTheSunReddensAndTheDayEndsAfterTheFinalCountdown()
        {
            LoadLevelTwo();
            Run("click ContinueButton");
            Light sun = GameObject.Find("Sun").GetComponent<Light>();
            Color morning = sun.color;

            // The clock covers 540 to 1080 over the 240 s day, which is 2.25 per second. After 120
            // s it should be near 540 + 270 = 810, and the sun's blue has moved from its morning
            // value.
            Run("wait 120");
            Assert.InRange(Clock, 805f, 815f);
            Assert.NotEqual(morning.b, sun.color.b);

            // At 230 s no tick has played. The next 12 s cross the 240 s end, where tick, tock and
            // final tick sound, with the final tick before the day-ended event.
            string beforeEnd = Run("wait 110");
            Assert.DoesNotContain("♪ CountDownTick", beforeEnd);
            string end = Run("wait 12");
            Assert.Contains("♪ CountDownTick volume 1", end);
            Assert.Contains("♪ CountDownTock volume 1", end);
            Assert.True(end.IndexOf("♪ CountDownFinalTick", StringComparison.Ordinal) < end.IndexOf("Day ended event was fired", StringComparison.Ordinal));
            // The clock stops at the end value instead of running past it, and the sun ends deep
            // red, with low blue and green.
            Assert.InRange(Clock, 1080f, 1080.1f);
            Assert.True(sun.color.b < 0.11f && sun.color.g < 0.2f);
        }

        [Fact]
        public void EscapePausesWithTheTargetsAndItsButtonsResumeSetRestartGoBackAndQuit()
        {
            LoadLevelTwo();
            // The four seconds let the countdown finish, so Escape reaches a running game.
            Run("click ContinueButton", "wait 4");
            string menu = Run("press Escape");
            Assert.Contains("+ PauseMenu/Modal/MainScreen/ResumeButton: Button [on]", menu);
            // The pause menu shows each target's progress against the level's goals, all zero this
            // early.
            Assert.Contains("+ PauseMenu/Modal/MainScreen/Target1Text: Text \"Sunscreen 0/3\"", menu);
            Assert.Contains("+ PauseMenu/Modal/MainScreen/Target2Text: Text \"Fires 0/2\"", menu);
            Assert.Contains("+ PauseMenu/Modal/MainScreen/Target3Text: Text \"Slide 0/1\"", menu);
            float paused = Clock;
            // Three seconds paused must leave the clock untouched; one second after Resume it must
            // have moved.
            Run("wait 3");
            Assert.Equal(paused, Clock);

            Assert.Contains("- PauseMenu/Modal/MainScreen/ResumeButton: Button [on]", Run("click ResumeButton", "wait 1"));
            Assert.True(Clock > paused);
            // Escape toggles, so the second press closes the menu just as Resume does.
            Run("press Escape");
            Assert.Contains("- PauseMenu/Modal/MainScreen/ResumeButton: Button [on]", Run("press Escape"));

            Run("press Escape");
            // Settings replaces the main screen, and Back brings the main screen back.
            string settings = Run("click SettingsButton");
            Assert.Contains("+ PauseMenu/Modal/SettingsScreen/Settings/Audio/SfxSlider: Slider 1 (0..1)", settings);
            Assert.Contains("- PauseMenu/Modal/MainScreen/ResumeButton: Button [on]", settings);
            Assert.Contains("+ PauseMenu/Modal/MainScreen/ResumeButton: Button [on]", Run("click Back"));

            string restart = Run("click RestartButton", "wait 2");
            Assert.Contains("Loading level with name 'Level_2'", restart);
            Assert.Contains("+ ScoreScreen/Modal/TargetsPanel/ContinueButton: Button [on]", restart);

            Run("click ContinueButton", "wait 4", "press Escape");
            // BackButton leaves for the level select; the level is then entered again to reach the
            // pause menu for Quit.
            Assert.Contains("+ LevelSelect/LevelSelectorModal/MiddleLevel/MiddleLevelButton: Button [on]", Run("click BackButton", "wait 2"));

            Run("click MiddleLevelButton", "wait 2", "click ContinueButton", "wait 4", "press Escape");
            Assert.Contains("the game quit", Run("click QuitButton"));
        }

        [Fact]
        public void ARestartDuringTheFinalCountdownStartsTheNewDayWithoutItsTicks()
        {
            LoadLevelTwo();
            // 235 s lands inside the final countdown, whose ticks have begun. After the restart,
            // 20 s of the new day must play no countdown sound, so the old ticks must not carry
            // over.
            Assert.Contains("♪ CountDownTick", Run("click ContinueButton", "wait 235"));
            Run("press Escape", "click RestartButton", "wait 2");
            Assert.DoesNotContain("♪ CountDown", Run("click ContinueButton", "wait 20"));
        }

        [Fact]
        public void BugReportMailsReasonAndDescriptionOnlyWhenBothAreFilledAndCancelGoesBack()
        {
            // Port 0 lets the system pick a free loopback port, which is handed to the game
            // through SMTP_PORT.
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            Environment.SetEnvironmentVariable("SMTP_HOST", "127.0.0.1");
            Environment.SetEnvironmentVariable("SMTP_PORT", ((IPEndPoint)server.LocalEndpoint).Port.ToString());
            Environment.SetEnvironmentVariable("BUGREPORT_FROM", "game@localhost");
            Environment.SetEnvironmentVariable("BUGREPORT_TO", "bugs@localhost");
            try
            {
                LoadLevelTwo();
                Run("click ContinueButton", "wait 4", "press Escape");
                string form = Run("click BugReportButton");
                Assert.Contains("+ PauseMenu/Modal/BugReportScreen/ReasonField: InputField \"\"", form);
                Assert.Contains("- PauseMenu/Modal/MainScreen/ResumeButton: Button [on]", form);

                // With only the reason filled, Submit must not send: after 300 ms no connection is
                // waiting on the listener.
                Run("type ReasonField Towel stuck", "click SubmitButton");
                Thread.Sleep(300);
                Assert.False(server.Pending());

                string mail = null;
                // The receiver starts before the valid submit, so AcceptTcpClient is already
                // waiting; Join bounds the wait at ten seconds.
                Thread receiver = new Thread(() => mail = ReceiveMail(server));
                receiver.Start();
                Run("type DescriptionField The towel stays in my hand", "click SubmitButton");
                Assert.True(receiver.Join(10000));
                Assert.Contains("Towel stuck", mail);
                Assert.Contains("The towel stays in my hand", mail);
                // The success line can reach the console after the mail itself, so it is polled
                // for up to 100 × 50 ms = 5 s before a frame is run to show SuccessText.
                for (int i = 0; i < 100 && !Output.Contains("Email successfully sent."); i++)
                {
                    Thread.Sleep(50);
                }
                Assert.Contains("+ PauseMenu/Modal/BugReportScreen/SuccessText: Text", Run("wait 0.1"));

                string cancel = Run("click CancelButton");
                Assert.Contains("- PauseMenu/Modal/BugReportScreen/SuccessText", cancel);
                Assert.Contains("+ PauseMenu/Modal/MainScreen/ResumeButton: Button [on]", cancel);
            }
            finally
            {
                server.Stop();
                // Clearing SMTP_PORT keeps this stopped listener's port out of later tests.
                Environment.SetEnvironmentVariable("SMTP_PORT", null);
            }
        }

        /// <summary>A tiny SMTP server for one session: answers every command and returns the DATA it got.</summary>
        private static string ReceiveMail(TcpListener server)
        {
            // Serves only the first connection. DATA gets 354, QUIT gets 221 and ends the session,
            // and every other command gets 250. After DATA, each line up to the lone dot is
            // collected, so headers and body both land in the result. If the client closes without
            // QUIT, ReadLine returns null and the collected data is still returned.
            using (TcpClient client = server.AcceptTcpClient())
            {
                NetworkStream stream = client.GetStream();
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                // SMTP lines end in CRLF, and AutoFlush sends each reply at once so the client
                // never waits on a buffer.
                StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
                StringBuilder data = new StringBuilder();
                bool inData = false;
                // The server speaks first; the client waits for this greeting before its first
                // command.
                writer.WriteLine("220 localhost");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (inData)
                    {
                        inData = line != ".";
                        if (inData)
                        {
                            data.AppendLine(line);
                        }
                        else
                        {
                            writer.WriteLine("250 OK");
                        }
                    }
                    else if (line.StartsWith("DATA"))
                    {
                        inData = true;
                        writer.WriteLine("354 Go ahead");
                    }
                    else if (line.StartsWith("QUIT"))
                    {
                        writer.WriteLine("221 Bye");
                        break;
                    }
                    else
                    {
                        writer.WriteLine("250 OK");
                    }
                }
                return data.ToString();
            }
        }
    }
}
