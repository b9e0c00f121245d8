/*
 * Checks level targets, the HUD and the score screen. Play loads level 2 with guest spawning set
 * to zero, and the tests then fire the game's guest and player events themselves, sending them
 * from components placed on inactive GameObjects. While a level loads, Play attaches Variant to
 * SceneManager.activeSceneChanged so it can edit the scene's SceneConfig before play begins: no
 * guests, plus an optional day length and three replacement targets built by Goal. Hud reads one
 * HUD target's icon and text from the "show" output, and each test compares those with the counts
 * its events should produce. Two tests go through the menus instead, and the last one uses the
 * real guests.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player.Controls;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.UI.Hud;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using GuestComponent = PoolPartyPanic.Assets.Scripts.Guest.Guest;
using Mode = PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets.TargetCompletionType;
using PlayerComponent = PoolPartyPanic.Assets.Scripts.Player.Player;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

namespace PoolPartyPanic.Tests
{
    /// <summary>
    /// Targets, the HUD and the score screen. The levels here have no guests, so that only what a test does counts:
    /// the targets are driven by firing the game's own events as the game's code fires them, for stand-in guests, parasol, slide
    /// and soaker (inactive objects of the right type).
    /// </summary>
    public class TargetTests : HostTest
    {
        /// <summary>
        /// Path prefixes for lines in the "show" output: the score screen's results panel, and the
        /// middle level slot on the level select.
        /// </summary>
        private const string Results = "ScoreScreen/Modal/ResultsPanel/";
        private const string Slot = "LevelSelect/LevelSelectorModal/MiddleLevel/MiddleLevelButton/";

        private PlayerComponent _player;
        private GuestComponent _guest;
        /// <summary>
        /// Variant reads these two fields: 0 keeps the scene's own day length and null keeps the
        /// scene's own targets.
        /// </summary>
        private int _daySeconds;
        private Target[] _targets;

        private static GuestEventManager Guests
        {
            get { return GuestEventManager.Instance; }
        }

        private static PlayerEventManager Players
        {
            get { return PlayerEventManager.Instance; }
        }

        // What the variants of a level's scene file hold: no guests, and when set, a shorter day and other targets.
        private void Variant(Scene old, Scene loaded)
        {
            // Variant runs on every active-scene change while it is attached; a scene without a
            // SceneConfig is left as it is.
            SceneConfig config = Object.FindObjectOfType<SceneConfig>();
            if (config == null)
            {
                return;
            }
            // With no guests spawning, only the events a test fires move the targets.
            config.SpawnerConfig.MaximumAmountOfGuests = 0;
            if (_daySeconds > 0)
            {
                config.DayConfig.GameplayDurationInSeconds = _daySeconds;
            }
            if (_targets != null)
            {
                // Only an array of exactly three targets reaches here, and it fills the three
                // score slots in order.
                config.ScoreConfig.Target1 = _targets[0];
                config.ScoreConfig.Target2 = _targets[1];
                config.ScoreConfig.Target3 = _targets[2];
            }
        }

        /// <summary>
        /// Loads level 2 (or its variant) with these targets and a day of that length, and plays past the countdown with the mouse
        /// on the player (the mouse-only controls walk the player towards the mouse).
        /// </summary>
        private void Play(int daySeconds, params Target[] targets)
        {
            _daySeconds = daySeconds;
            // Any count other than three keeps the scene's own targets, which is what Play(20)
            // with no targets relies on.
            _targets = targets.Length == 3 ? targets : null;
            // Variant is attached before LoadScene and removed after the 0.5 s wait, so it edits
            // level 2 when level 2 becomes active, and later loads, such as a restart, keep their
            // scene settings.
            SceneManager.activeSceneChanged += Variant;
            SceneManager.LoadScene("Scenes/Level/Final_levels/Level_2");
            Run("wait 0.5");
            SceneManager.activeSceneChanged -= Variant;
            // ContinueButton belongs to the score screen's targets panel, which appears when the
            // level starts; the 4 s wait follows it before any events are fired.
            Run("mouse 960 540", "click ContinueButton", "wait 4");
            _player = GameManager.Instance.Player;
            // One inactive guest sends every guest event in a test; it is placed on the player.
            _guest = Stand<GuestComponent>("Guest");
            _guest.transform.position = _player.transform.position;
        }

        private static T Stand<T>(string name) where T : Component
        {
            GameObject stand = new GameObject(name);
            // The object is deactivated before AddComponent, so Unity does not run the component's
            // Awake, OnEnable or Update; the event handlers only need an object of the right type.
            stand.SetActive(false);
            return stand.AddComponent<T>();
        }

        private static Target Goal(TargetType type, Mode mode, float amount, bool atEndOfDay = false)
        {
            // The texts use {current} and {amount}, which the HUD, pause menu and results fill in;
            // for example, "{current}/{amount}" with 2 counted towards 3 shows as "2/3".
            BaseTarget details = new BaseTarget
            {
                TargetCompletionType = mode,
                Amount = amount,
                CheckLessThanAtEndOfDay = atEndOfDay,
                Description = type + " " + mode + " {amount}",
                TargetHudDescription = "{current}/{amount}",
                TargetCompletedText = "met {current}/{amount}",
                TargetFailedText = "missed {current}/{amount}"
            };
            return new Target { TargetType = type, TargetDetails = details };
        }

        /// <summary>The HUD's target i as the player sees it: its icon and its text, e.g. "TargetCompleted 3/3".</summary>
        private string Hud(int i)
        {
            // The short wait lets the HUD catch up with events fired directly from the test before
            // the screen is read.
            Run("wait 0.1");
            string shown = Run("show");
            // Group 1 of the first regex is the target's sprite name and group 1 of the second is
            // its text, joined by a space, e.g. "TargetCompleted 3/3"; a slot with image "none"
            // and empty text reads "none ".
            return Regex.Match(shown, "Hud/Targets/Target" + i + ": Image (\\S+)").Groups[1].Value + " "
                + Regex.Match(shown, "Hud/Targets/Target" + i + "/Text: Text \"([^\"]*)\"").Groups[1].Value;
        }

        /// <summary>The pool warms a little and reports its temperature every physics step.</summary>
        private static void PoolAt(float temperature)
        {
            // Only the first Pool found is changed; because the pool warms, the HUD shows a little
            // above the value set, e.g. 34.5 shows as 35.
            Object.FindObjectOfType<Pool>().Heatlevel = temperature;
        }

        [Fact]
        public void AtTheDaysEndTheScoreScreenShowsEachStarSavesThemAndTheLevelSelectUnlocksTheNextLevel()
        {
            // This level is reached through the menus; _daySeconds and _targets still have their
            // defaults, so Variant only removes the guests and the scene keeps its own targets and
            // day length.
            SceneManager.activeSceneChanged += Variant;
            Run("click Play", "wait 3", "click MiddleLevelButton", "wait 3");
            SceneManager.activeSceneChanged -= Variant;
            Run("mouse 960 540", "click ContinueButton", "wait 4");
            _player = GameManager.Instance.Player;
            _guest = Stand<GuestComponent>("Guest");

            // Level 2: sunscreen on 3 guests, fewer than 2 fires (judged at the day's end), the slide exactly once; 60% satisfaction.
            for (int i = 0; i < 3; i++)
            {
                Guests.FireGuestGetsCreamedEvent(_guest);
            }
            // The Slide only has to be of the right type for the event to count one ride.
            Players.FirePlayerUsesInteractableEvent(_player, Stand<Slide>("Slide"));
            Assert.Equal("TargetCompleted Sunscreen 3/3", Hud(1));
            // The fires target shows as not yet complete at 0/2, because it is judged only when
            // the day ends.
            Assert.Equal("TargetIncompleted Fires 0/2", Hud(2));
            Assert.Equal("TargetCompleted Slide 1/1", Hud(3));
            // The meter full, no guest to change it: the day ends at exactly 100%.
            Run("slide Hud/SatisfactionMeter 1");

            // After this wait the day has ended, and each target's line on the results panel shows
            // its result and final value, as in "done (3)".
            string end = Run("wait 236");
            Assert.Contains("Day ended event was fired", end);
            Assert.Contains("+ " + Results + "Target1Text: Text \"Put sunscreen on 3 guests: done (3)\"", end);
            Assert.Contains("+ " + Results + "Target2Text: Text \"Let fewer than 2 guests catch fire: done (0)\"", end);
            Assert.Contains("+ " + Results + "Target3Text: Text \"Go down the slide exactly 1 time: done (1)\"", end);
            // The menu button stays off while the results are still being revealed.
            Assert.Contains("+ " + Results + "MenuButton: Button [off]", end);

            string shown = Run("wait 15");
            // Over the next 15 s the sounds play in order: one star, two stars, all complete, the
            // meter filling, then satisfaction reached; only then do both buttons turn on.
            Assert.Matches("(?s)♪ StarOne.*♪ StarTwo.*♪ AllComplete.*♪ SliderFiller.*♪ SatisfactionReached", shown);
            Assert.Contains("+ " + Results + "SatisfactionSlider: Slider 1 (0..1)", shown);
            Assert.Contains("+ " + Results + "SatisfactionValue: Text \"100%\"", shown);
            Assert.Contains("+ " + Results + "SatisfactionText: Text \"Reach 60% guest satisfaction: done (100)\"", shown);
            Assert.Contains("+ " + Results + "MenuButton: Button [on]", shown);
            Assert.Contains("+ " + Results + "RestartButton: Button [on]", shown);
            string screen = Run("show");
            for (int i = 1; i <= 3; i++)
            {
                // Newly earned stars end on the "already completed" sprite.
                Assert.Contains(Results + "Target" + i + "Star: Image StarGold", screen);
            }
            // Stars and satisfaction are saved under keys with the "L2S=" prefix, and "STARSPROG"
            // holds the total number of stars, 3 here.
            Assert.Equal(1, PlayerPrefs.GetInt("L2S=FSTAR"));
            Assert.Equal(1, PlayerPrefs.GetInt("L2S=SSTAR"));
            Assert.Equal(1, PlayerPrefs.GetInt("L2S=TSTAR"));
            Assert.Equal(100f, PlayerPrefs.GetFloat("L2S=SATISFACTION"));
            Assert.Equal(3, PlayerPrefs.GetInt("STARSPROG"));

            string select = Run("click MenuButton", "wait 3", "show");
            Assert.Contains("Loading level with name 'Scenes/LevelSelect'", select);
            for (int i = 1; i <= 3; i++)
            {
                // Every star in the middle slot shows as completed, and the slot shows the saved
                // 100%.
                Assert.Contains(Slot + "MiddleAvailable/MiddleStar" + i + ": Image StarCompleted", select);
            }
            Assert.Contains(Slot + "MiddleAvailable/MiddleSatisfactionText: Text \"100%\"", select);
            // Three stars out of the total 9 are shown, and the slot to the right now offers Level
            // 3, which the last click loads.
            Assert.Contains("LevelSelect/TotalStarsText: Text \"3/9\"", select);
            Assert.Contains("RightLevel/RightLevelButton/RightLevelName: Text \"Level 3\"", select);
            Assert.Contains("Loaded 'Scenes/Level/Final_levels/Level_3'", Run("click RightLevelButton", "wait 3"));
        }

        [Fact]
        public void AnUnhappyDayEarnsNoStarEvenForMetTargetsAndRestartReplaysTheLevel()
        {
            // A 20 s day with the scene's own targets.
            Play(20);
            for (int i = 0; i < 3; i++)
            {
                Guests.FireGuestGetsCreamedEvent(_guest);
            }
            // The meter empty: exactly 0%.
            Run("slide Hud/SatisfactionMeter 0");

            string end = Run("wait 30");
            Assert.Contains(Results + "Target1Text: Text \"Put sunscreen on 3 guests: done (3)\"", end);
            // Sunscreen and fewer-than-2 fires are met, so the first two star sounds play, and the
            // slide target fails; satisfaction at 0% then fails too.
            Assert.Matches("(?s)♪ StarOne.*♪ StarTwo.*♪ StarFailed.*♪ SliderFiller.*♪ SatisfactionFailed", end);
            Assert.Contains(Results + "SatisfactionText: Text \"Reach 60% guest satisfaction: missed (0)\"", end);
            Assert.Contains(Results + "SatisfactionValue: Text \"0%\"", end);
            Assert.Contains(Results + "RestartButton: Button [on]", end);
            // No star is earned even though two targets were met: the star image is empty, "FSTAR"
            // stays 0 and "STARSPROG" stays 0.
            Assert.Contains(Results + "Target1Star: Image StarEmpty", Run("show"));
            Assert.Equal(0, PlayerPrefs.GetInt("L2S=FSTAR"));
            // The -1 default shows that satisfaction was written as 0 rather than left unsaved.
            Assert.Equal(0f, PlayerPrefs.GetFloat("L2S=SATISFACTION", -1f));
            Assert.Equal(0, PlayerPrefs.GetInt("STARSPROG"));

            string again = Run("click RestartButton", "wait 3");
            // Restart reloads the level by the name "Level_2" and shows the targets panel's
            // ContinueButton again.
            Assert.Contains("Loading level with name 'Level_2'", again);
            Assert.Contains("+ ScoreScreen/Modal/TargetsPanel/ContinueButton: Button [on]", again);
            Run("click ContinueButton", "wait 4");
            // After the restart the sunscreen count starts again from 0.
            Assert.Equal("TargetIncompleted Sunscreen 0/3", Hud(1));
        }

        [Fact]
        public void ATargetOfTypeNoneLeavesItsSlotEmptyInThePauseMenuAndTheResults()
        {
            Play(20,
                Goal(TargetType.TowelTimesUsed, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 1),
                Goal(TargetType.None, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 1),
                Goal(TargetType.WhistleTimesUsed, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 1));
            // ActionTool uses count as towel uses, so one call meets the first target.
            Players.FirePlayerUsesActionToolEvent(_player, null);
            // Satisfaction is set to 80%, above the level's 60%, so met targets can earn their
            // stars.
            Run("slide Hud/SatisfactionMeter 0.8");
            // The None slot on the HUD has image "none" and no text.
            Assert.Equal("none ", Hud(2));

            string menu = Run("press Escape");
            // The pause menu fills each slot's text from its HUD description; the None slot is
            // blank.
            Assert.Contains("+ PauseMenu/Modal/MainScreen/Target1Text: Text \"1/1\"", menu);
            Assert.Contains("+ PauseMenu/Modal/MainScreen/Target2Text: Text \"\"", menu);
            Assert.Contains("+ PauseMenu/Modal/MainScreen/Target3Text: Text \"0/1\"", menu);
            // A second Escape closes the pause menu before the day runs out.
            Run("press Escape");

            string end = Run("wait 30");
            Assert.DoesNotContain("Exception", end);
            // The None slot plays the failed-star sound and saves no star ("SSTAR" 0), but its
            // results text is blank rather than a "missed" text.
            Assert.Matches("(?s)♪ StarOne.*♪ StarFailed.*♪ StarFailed", end);
            Assert.Contains(Results + "Target1Text: Text \"met 1/1\"", end);
            Assert.Contains(Results + "Target2Text: Text \"\"", end);
            Assert.Contains(Results + "Target3Text: Text \"missed 0/1\"", end);
            Assert.Contains(Results + "MenuButton: Button [on]", end);
            Assert.Equal(1, PlayerPrefs.GetInt("L2S=FSTAR"));
            Assert.Equal(0, PlayerPrefs.GetInt("L2S=SSTAR"));
            // Satisfaction is saved as a percentage, 80 for the 0.8 meter, compared to 3 decimal
            // places.
            Assert.Equal(80f, PlayerPrefs.GetFloat("L2S=SATISFACTION"), 3);
        }

        [Fact]
        public void LessThanAndMaximumCompleteAtOnceExactlyWhileEqualAndAllFailForGoodOnceExceeded()
        {
            Play(0,
                Goal(TargetType.TowelTimesUsed, Mode.HAVE_LESS_THAN, 2),
                Goal(TargetType.TowelTimesUsed, Mode.HAVE_MAXIMUM_INCLUDING_AMOUNT, 2),
                Goal(TargetType.TowelTimesUsed, Mode.HAVE_EXACTLY, 2));
            // At a count of 0, "less than 2" and "at most 2" are already complete, but "exactly 2"
            // is not.
            Assert.Equal("TargetCompleted 0/2", Hud(1));
            Assert.Equal("TargetCompleted 0/2", Hud(2));
            Assert.Equal("TargetIncompleted 0/2", Hud(3));

            Players.FirePlayerUsesActionToolEvent(_player, null);
            Players.FirePlayerUsesActionToolEvent(_player, null);
            // At 2 the less-than target can no longer be met, because the towel count only rises;
            // "at most 2" and "exactly 2" are both complete.
            Assert.Equal("TargetIncompletable 2/2", Hud(1));
            Assert.Equal("TargetCompleted 2/2", Hud(2));
            Assert.Equal("TargetCompleted 2/2", Hud(3));

            Players.FirePlayerUsesActionToolEvent(_player, null);
            // At 3 all three targets are marked as impossible to meet and stay that way.
            Assert.Equal("TargetIncompletable 3/2", Hud(1));
            Assert.Equal("TargetIncompletable 3/2", Hud(2));
            Assert.Equal("TargetIncompletable 3/2", Hud(3));
        }

        [Fact]
        public void MoreThanAndMinimumCompleteOnceReachedAndStaySo()
        {
            Play(0,
                Goal(TargetType.WhistleTimesUsed, Mode.HAVE_MORE_THAN, 2),
                Goal(TargetType.WhistleTimesUsed, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 2),
                Goal(TargetType.GuestMaxInPool, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 2));
            for (int i = 0; i < 2; i++)
            {
                Players.FirePlayerUsesAlarmToolEvent(_player, null);
                // A null pool is passed, and only the guest is used for the in-pool count.
                Guests.FireGuestEnteredPoolEvent(null, _guest);
            }
            // "More than 2" needs 3, so it is not complete at 2, while "at least 2" is.
            Assert.Equal("TargetIncompleted 2/2", Hud(1));
            Assert.Equal("TargetCompleted 2/2", Hud(2));
            Assert.Equal("TargetCompleted 2/2", Hud(3));

            Players.FirePlayerUsesAlarmToolEvent(_player, null);
            Guests.FireGuestLeftPoolEvent(null, _guest);
            Guests.FireGuestLeftPoolEvent(null, _guest);
            Assert.Equal("TargetCompleted 3/2", Hud(1));
            // The in-pool target keeps its peak of 2 after both guests leave, and the more-than
            // target is complete at 3.
            Assert.Equal("TargetCompleted 2/2", Hud(3));
        }

        [Fact]
        public void EndOfDayTargetsWaitForTheDaysEndWhileContinuousOnesFollowTheirValueAllDay()
        {
            // With the end-of-day flag set, the towel targets are judged only at the day's end.
            Play(20,
                Goal(TargetType.TowelTimesUsed, Mode.HAVE_LESS_THAN, 3, true),
                Goal(TargetType.TowelTimesUsed, Mode.HAVE_MAXIMUM_INCLUDING_AMOUNT, 1, true),
                Goal(TargetType.PoolTemperatureAtEndOfLevel, Mode.HAVE_LESS_THAN, 30, true));
            Players.FirePlayerUsesActionToolEvent(_player, null);
            Players.FirePlayerUsesActionToolEvent(_player, null);
            PoolAt(34.5f);
            // Two uses meet "less than 3", yet the HUD shows it as not yet complete during the
            // day, and 2/1 is not shown as impossible either.
            Assert.Equal("TargetIncompleted 2/3", Hud(1));
            Assert.Equal("TargetIncompleted 2/1", Hud(2));
            Assert.Equal("TargetIncompleted 35/30", Hud(3));
            PoolAt(20.5f);
            // The temperature target follows the current value during the day, even though its
            // end-of-day flag is set: 20.5 shows as 21 and is complete.
            Assert.Equal("TargetCompleted 21/30", Hud(3));

            string end = Run("wait 30");
            Assert.Contains(Results + "Target1Text: Text \"met 2/3\"", end);
            Assert.Contains(Results + "Target2Text: Text \"missed 2/1\"", end);
            // At the end, "less than 3" is met and "at most 1" is missed; the temperature is
            // matched with \d+ because the pool keeps warming, so its final value is not fixed.
            Assert.Matches(Results + "Target3Text: Text \"met \\d+/30\"", end);
        }

        [Fact]
        public void TowelTargetsCountUsesSlappedGuestsAndTheMostGuestsInOneWhip()
        {
            Play(0,
                Goal(TargetType.TowelTimesUsed, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 3),
                Goal(TargetType.TowelGuestsHitTotal, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 3),
                Goal(TargetType.TowelGuestsHitInASingleWhip, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 3));
            Players.FirePlayerUsesActionToolEvent(_player, null);
            Guests.FireGuestGetSlappedEvent(_guest, _player);
            Guests.FireGuestGetSlappedEvent(_guest, _player);
            Players.FirePlayerSlappedMultipleGuestsEvent(_player, new List<GuestComponent> { _guest, _guest });
            // One use, two slap events and one two-guest whip: uses 1, guests hit 2 (the
            // multi-guest event does not add to the total), best single whip 2.
            Assert.Equal("TargetIncompleted 1/3", Hud(1));
            Assert.Equal("TargetIncompleted 2/3", Hud(2));
            Assert.Equal("TargetIncompleted 2/3", Hud(3));

            Players.FirePlayerUsesActionToolEvent(_player, null);
            Players.FirePlayerUsesActionToolEvent(_player, null);
            Guests.FireGuestGetSlappedEvent(_guest, _player);
            Players.FirePlayerSlappedMultipleGuestsEvent(_player, new List<GuestComponent> { _guest, _guest, _guest });
            Players.FirePlayerSlappedMultipleGuestsEvent(_player, new List<GuestComponent> { _guest, _guest });
            // Uses reach 3, hits reach 3 from the one extra slap, and the single-whip best becomes
            // 3 and stays 3 after the later two-guest whip.
            Assert.Equal("TargetCompleted 3/3", Hud(1));
            Assert.Equal("TargetCompleted 3/3", Hud(2));
            Assert.Equal("TargetCompleted 3/3", Hud(3));
        }

        [Fact]
        public void WhistleTargetsCountBlowsLuredGuestsAndTheMostGuestsLuredAtOnce()
        {
            Play(0,
                Goal(TargetType.WhistleTimesUsed, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 2),
                Goal(TargetType.WhistleGuestsFollowedTotal, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 4),
                Goal(TargetType.WhistleGuestsFollowedInSingleWhistle, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 3));
            Players.FirePlayerUsesAlarmToolEvent(_player, null);
            for (int i = 0; i < 3; i++)
            {
                Guests.FireGuestGetsLuredEvent(_guest, _player);
            }
            Players.FirePlayerLuredMultipleGuestsEvent(_player, new List<GuestComponent> { _guest, _guest, _guest });
            // One whistle, three lure events and a three-guest lure: blows 1, guests lured 3, most
            // lured at once 3.
            Assert.Equal("TargetIncompleted 1/2", Hud(1));
            Assert.Equal("TargetIncompleted 3/4", Hud(2));
            Assert.Equal("TargetCompleted 3/3", Hud(3));

            Players.FirePlayerUsesAlarmToolEvent(_player, null);
            Guests.FireGuestGetsLuredEvent(_guest, _player);
            Players.FirePlayerLuredMultipleGuestsEvent(_player, new List<GuestComponent> { _guest, _guest });
            // After the second whistle the total reaches 4 from the one lure event, and the best
            // stays 3 after a two-guest lure.
            Assert.Equal("TargetCompleted 2/2", Hud(1));
            Assert.Equal("TargetCompleted 4/4", Hud(2));
            Assert.Equal("TargetCompleted 3/3", Hud(3));
        }

        [Fact]
        public void FireTargetsCountIgnitionsGuestsBurnedToACrispAndTheMostBurningAtOnce()
        {
            Play(0,
                Goal(TargetType.GuestsBurned, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 9),
                Goal(TargetType.GuestsBurnedToDeath, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 9),
                Goal(TargetType.GuestsMaxBurning, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 9));
            Guests.FireGuestCaughtFireEvent(_guest);
            Guests.FireGuestCaughtFireEvent(_guest);
            Guests.FireGuestGetsExtinghuisedEvent(_guest);
            Guests.FireGuestCaughtFireEvent(_guest);
            // Every catch-fire event counts towards the burned total (3), nobody has burned to
            // death yet, and the most burning at once peaked at 2 (1, 2, down to 1 on extinguish,
            // 2).
            Assert.Equal("TargetIncompleted 3/9", Hud(1));
            Assert.Equal("TargetIncompleted 0/9", Hud(2));
            Assert.Equal("TargetIncompleted 2/9", Hud(3));

            Guests.FireGuestBurnedToCrispEvent(_guest);
            Guests.FireGuestCaughtFireEvent(_guest);
            Guests.FireGuestCaughtFireEvent(_guest);
            // Burning to a crisp adds one death and lowers the number burning to 1; two more fires
            // take it to 3, a new peak, and the burned total to 5.
            Assert.Equal("TargetIncompleted 5/9", Hud(1));
            Assert.Equal("TargetIncompleted 1/9", Hud(2));
            Assert.Equal("TargetIncompleted 3/9", Hud(3));
        }

        [Fact]
        public void ParkTargetsCountOpenedParasolsSlideRidesAndSunscreenApplied()
        {
            Play(0,
                Goal(TargetType.ParasolTimesOpened, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 2),
                Goal(TargetType.SlideTimesUsed, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 2),
                Goal(TargetType.SunscreensApplied, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 2));
            // An inactive Slide and Parasol are enough for the interactable events; each use event
            // adds one to its count.
            Slide slide = Stand<Slide>("Slide");
            Parasol parasol = Stand<Parasol>("Parasol");
            Players.FirePlayerUsesInteractableEvent(_player, parasol);
            Players.FirePlayerUsesInteractableEvent(_player, slide);
            Guests.FireGuestGetsCreamedEvent(_guest);
            Assert.Equal("TargetIncompleted 1/2", Hud(1));
            Assert.Equal("TargetIncompleted 1/2", Hud(2));
            Assert.Equal("TargetIncompleted 1/2", Hud(3));

            Players.FirePlayerUsesInteractableEvent(_player, parasol);
            Players.FirePlayerUsesInteractableEvent(_player, slide);
            Guests.FireGuestGetsCreamedEvent(_guest);
            Assert.Equal("TargetCompleted 2/2", Hud(1));
            Assert.Equal("TargetCompleted 2/2", Hud(2));
            Assert.Equal("TargetCompleted 2/2", Hud(3));
        }

        [Fact]
        public void PoolTargetsFollowTheMostGuestsInThePoolItsHottestAndItsLatestTemperature()
        {
            Play(0,
                Goal(TargetType.GuestMaxInPool, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 3),
                Goal(TargetType.PoolMaxTemperature, Mode.HAVE_MAXIMUM_INCLUDING_AMOUNT, 30),
                Goal(TargetType.PoolTemperatureAtEndOfLevel, Mode.HAVE_MORE_THAN, 30));
            Guests.FireGuestEnteredPoolEvent(null, _guest);
            Guests.FireGuestEnteredPoolEvent(null, _guest);
            Guests.FireGuestLeftPoolEvent(null, _guest);
            Guests.FireGuestEnteredPoolEvent(null, _guest);
            PoolAt(28.5f);
            // The in-pool peak is 2 (1, 2, down to 1, 2), and 28.5 shows as 29, within "at most
            // 30" but not above 30.
            Assert.Equal("TargetIncompleted 2/3", Hud(1));
            Assert.Equal("TargetCompleted 29/30", Hud(2));
            Assert.Equal("TargetIncompleted 29/30", Hud(3));

            Guests.FireGuestEnteredPoolEvent(null, _guest);
            PoolAt(33.5f);
            Assert.Equal("TargetCompleted 3/3", Hud(1));
            // At 34 the maximum-temperature target becomes impossible to meet, while the
            // latest-temperature target is complete above 30.
            Assert.Equal("TargetIncompletable 34/30", Hud(2));
            Assert.Equal("TargetCompleted 34/30", Hud(3));

            PoolAt(21.5f);
            // After cooling to 21.5 the maximum stays 34 and stays impossible, while the
            // latest-temperature target follows the new value, 22, and is no longer complete.
            Assert.Equal("TargetIncompletable 34/30", Hud(2));
            Assert.Equal("TargetIncompleted 22/30", Hud(3));
        }

        [Fact]
        public void SoakerTimeTowelAccuracyAndBestSatisfactionAreRecomputedAllDay()
        {
            Play(0,
                Goal(TargetType.SupersoakerUsedTime, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 4),
                Goal(TargetType.TowelAccuracy, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 75),
                Goal(TargetType.GuestMaxSatisfaction, Mode.HAVE_MORE_THAN, 90));
            SuperSoaker soaker = Stand<SuperSoaker>("SuperSoaker");
            Assert.Equal("TargetIncompleted 0/75", Hud(2));
            Players.FirePlayerStartedUsingPickupableEvent(_player, soaker);
            Run("wait 2.5");
            // Soaker time builds up only between the started and stopped events; the 2 s wait
            // while it is stopped adds nothing.
            Assert.Equal("TargetIncompleted 3/4", Hud(1));
            Players.FirePlayerStoppedUsingPickupableEvent(_player, soaker);
            Run("wait 2");
            Assert.Equal("TargetIncompleted 3/4", Hud(1));
            Players.FirePlayerStartedUsingPickupableEvent(_player, soaker);
            Run("wait 1.5");
            Players.FirePlayerStoppedUsingPickupableEvent(_player, soaker);
            Assert.Equal("TargetCompleted 5/4", Hud(1));

            Players.FirePlayerUsesActionToolEvent(_player, null);
            Players.FirePlayerUsesActionToolEvent(_player, null);
            Guests.FireGuestGetSlappedEvent(_guest, _player);
            // Accuracy is slaps per towel use as a percentage: 1 of 2 gives 50, and 3 of 2 gives
            // 150, because it is not capped at 100.
            Assert.Equal("TargetIncompleted 50/75", Hud(2));
            Guests.FireGuestGetSlappedEvent(_guest, _player);
            Guests.FireGuestGetSlappedEvent(_guest, _player);
            Assert.Equal("TargetCompleted 150/75", Hud(2));
            for (int i = 0; i < 4; i++)
            {
                Players.FirePlayerUsesActionToolEvent(_player, null);
            }
            // Four more uses make 6 uses for 3 slaps, so accuracy drops back to 50 and the target
            // is no longer complete.
            Assert.Equal("TargetIncompleted 50/75", Hud(2));

            Run("slide Hud/SatisfactionMeter 0.95");
            Assert.Equal("TargetCompleted 95/90", Hud(3));
            Run("slide Hud/SatisfactionMeter 0.3");
            // Best satisfaction keeps its peak, 95, after the meter drops to 0.3.
            Assert.Equal("TargetCompleted 95/90", Hud(3));
        }

        [Fact]
        public void TheHudShowsSatisfactionFlyingToTheMeterTheHeldItemTheWhistleCooldownAndTheKeysForWhatIsInReach()
        {
            Play(0);
            Guests.FireGuestGetsSatisfiedEvent(_guest, 0.1f);
            Run("wait 0.6");
            // A 0.1 gain sends two happy icons towards the meter, and they are still in flight
            // after 0.6 s.
            Assert.Equal(2, Regex.Matches(Run("show"), @"Hud/HappyFeedback\(Clone\): Image HappyFeedback").Count);
            string landed = Run("wait 5");
            Assert.Contains("- Hud/HappyFeedback(Clone): Image HappyFeedback", landed);
            // When the icons land they disappear (the "- " line) and the meter reads 0.6 after the
            // 0.1 gain.
            Assert.Contains("+ Hud/SatisfactionMeter: Slider 0.6 (0..1)", landed);
            // A small change counts for what it is, not for a whole icon.
            _guest.transform.position = _player.transform.position;
            Guests.FireGuestGetsSatisfiedEvent(_guest, 0.01f);
            Guests.FireGuestGetsSatisfiedEvent(_guest, 0.1f);
            string happy = Run("wait 6");
            // 0.01 and 0.1 together take the meter from 0.6 to 0.71, and the face turns happy.
            Assert.Contains("+ Hud/SatisfactionMeter: Slider 0.71 (0..1)", happy);
            Assert.Contains("+ Hud/SatisfactionMeter/Face: Image HappyFace", happy);
            _guest.transform.position = _player.transform.position;
            Guests.FireGuestGetsSatisfiedEvent(_guest, -0.5f);
            Assert.Contains("Hud/SadFeedback(Clone): Image SadFeedback", Run("wait 0.6", "show"));
            string sad = Run("wait 10");
            // A -0.5 change sends a sad icon, and after it lands the meter reads 0.21 with a sad
            // face.
            Assert.Contains("+ Hud/SatisfactionMeter: Slider 0.21 (0..1)", sad);
            Assert.Contains("+ Hud/SatisfactionMeter/Face: Image SadFace", sad);

            // What PlayerInteractionHandler.PlayerPickedUpPickup tells the HUD when a pickup is taken, and dropped.
            SuperSoaker soaker = Stand<SuperSoaker>("SuperSoaker");
            // Setting Pickupable on the HudManager directly shows the soaker's icon and a volume
            // slider.
            HudManager.Instance.Pickupable = soaker;
            string held = Run("wait 0.1", "show");
            Assert.Contains("Hud/ItemIndicator/Icon: Image SuperSoakerIcon", held);
            Assert.Contains("Hud/ItemIndicator/Volume: Slider 1 (0..1)", held);
            soaker.VesselVolume = 40f;
            // VesselVolume 40 shows as 0.4 on the item's volume slider.
            Assert.Contains("+ Hud/ItemIndicator/Volume: Slider 0.4 (0..1)", Run("wait 0.1"));
            HudManager.Instance.Pickupable = null;
            string dropped = Run("wait 0.1", "show");
            // With no pickup, the indicator shows the towel icon and no volume slider.
            Assert.Contains("Hud/ItemIndicator/Icon: Image TowelIcon", dropped);
            Assert.DoesNotContain("Hud/ItemIndicator/Volume", dropped);

            Image whistle = Object.FindObjectOfType<ItemIndicator>().transform.Find("WhistleTimer").GetComponent<Image>();
            Players.FirePlayerUsesAlarmToolEvent(_player, null);
            Run("wait 5");
            // After a whistle, the cooldown image is about half full at 5 s and full again by 10.1
            // s.
            Assert.InRange(whistle.fillAmount, 0.45f, 0.55f);
            Run("wait 5.1");
            Assert.Equal(1f, whistle.fillAmount);

            // What the pickups' and interactables' triggers (or the mouse over them) tell the player when they come in reach.
            KeyBindings keys = _player.InputController.ControlStrategy.GetKeys();
            Parasol parasol = Stand<Parasol>("Parasol");
            parasol.CurrentState = Parasol.ParasolState.Closed;
            _player.Interactions.PickupablePickUp = soaker;
            _player.Interactions.Interactable = parasol;
            // With a pickup in reach and a closed parasol, the hint lists both the pickup key and
            // the interact key.
            Assert.Contains("+ Hud/ActionIndicator/Hint: Text \"Press [" + keys.Pickup + "] to pickup \\nPress [" + keys.Interact + "] to interact\"", Run("wait 0.1"));
            _player.Interactions.SetCurrentPickup(soaker);
            parasol.CurrentState = Parasol.ParasolState.Open;
            // While the soaker is held, the hint offers use and drop, and the now-open parasol
            // adds no interact line.
            Assert.Contains("+ Hud/ActionIndicator/Hint: Text \"Press [" + keys.Action + "] to use \\n Press [" + keys.Pickup + "] to drop \\n\"", Run("wait 0.1"));
            _player.Interactions.SetCurrentPickup(null);
            _player.Interactions.PickupablePickUp = null;
            // With nothing held and nothing in reach, the hint holds only a space and a newline.
            Assert.Contains("+ Hud/ActionIndicator/Hint: Text \" \\n\"", Run("wait 0.1"));
        }

        [Fact]
        public void TheMiniMapShowsADotForEachGuestOverTheWarningHeatThatTurnsRedWhenItBurns()
        {
            // This level loads through the menus without Variant, so guests spawn as normal.
            Run("click Play", "wait 3", "click MiddleLevelButton", "wait 3", "mouse 960 540", "click ContinueButton", "wait 5");
            Assert.DoesNotContain("GuestDot", Run("show"));
            // Once guests are in the park, as the sun heats them past the warning heat (60), then to burning.
            Run("wait 35");
            List<GuestComponent> guests = GuestManager.Instance.LivingGuests;
            // Setting each living guest's heat to 80, above the warning level, should give one
            // warning dot per guest.
            guests.ForEach(guest => guest.HeatController.HeatLevel = 80f);
            // The leading \n matches only lines that begin with the path, as "show" prints them,
            // and not the "+ " lines in the wait output, so each dot is counted once.
            Assert.Equal(guests.Count, Regex.Matches(Run("wait 0.2") + Run("show"), @"\nHud/MiniMap/Map/GuestDot\(Clone\): Image DotWarning").Count);
            guests.ForEach(guest => guest.HeatController.HeatLevel = 120f);
            Run("wait 0.5");
            string burning = Run("show");
            Assert.Contains(guests, guest => guest.IsOnFire);
            // After heat 120, at least one guest must be on fire, and there must be exactly one
            // on-fire dot for each burning guest.
            Assert.Equal(guests.FindAll(guest => guest.IsOnFire).Count, Regex.Matches(burning, @"Hud/MiniMap/Map/GuestDot\(Clone\): Image DotOnFire").Count);
        }
    }
}
