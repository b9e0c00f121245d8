/*
 * Checks the loading screen and the level select against saved PlayerPrefs progress. It covers
 * stars, best satisfaction, the star total, the star counts that lock levels, moving between the
 * TROPICAL and DESERT sets, and which clicks load a level. Progress is either written straight to
 * PlayerPrefs or saved through LevelProgressManager, and the level select shows it after Play.
 * Assertions read the printed scene lines, with Slot building the path prefix of one level button.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using UnityEngine;
using Xunit;

namespace PoolPartyPanic.Tests
{
    /// <summary>
    /// The loading screen and the level select: saved stars and satisfaction, locks, sets, loading a level.
    /// </summary>
    public class LevelSelectTests : HostTest
    {
        /// <summary>
        /// Path prefix of the level select's modal, shared by the title and slot lines.
        /// </summary>
        private const string Modal = "LevelSelect/LevelSelectorModal/";

        private static string Slot(string side)
        {
            // Slot("Middle") gives LevelSelect/LevelSelectorModal/MiddleLevel/MiddleLevelButton/,
            // under which that slot's name, stars, satisfaction and required-star lines print.
            return Modal + side + "Level/" + side + "LevelButton/";
        }

        [Fact]
        public void PlayShowsTheLoadingProgressThenTheLevelSelectAndHomeGoesBack()
        {
            string loading = Run("click Play");
            Assert.Contains("Loading level with name 'Scenes/LevelSelect'", loading);
            Assert.Contains("+ LoadingScreen/ProgressBar: Slider 0 (0..1)", loading);
            // After 0.03 s the bar must already be above zero, so progress is reported during the
            // load and not only at its end.
            Assert.Matches(@"\+ LoadingScreen/ProgressBar: Slider 0\.[1-9]\d* \(0\.\.1\)", Run("wait 0.03"));

            string select = Run("wait 3", "show");
            Assert.Matches(@"Loaded 'Scenes/LevelSelect' in '[^']+' seconds", select);
            Assert.Contains(Modal + "LevelTitle: Text \"TROPICAL\"", select);
            // Once loaded, the progress bar is gone from the scene.
            Assert.DoesNotContain("LoadingScreen/ProgressBar: Slider", Run("show"));
            Assert.Contains("♪ LevelSelectBackground", Output);

            string home = Run("click HomeButton", "wait 3", "show");
            Assert.Contains("Loading level with name 'Scenes/Menu'", home);
            Assert.Contains("MainMenu/MainScreen/Play: Button [on]", home);
        }

        [Fact]
        public void ASceneLoadedByItsBuildIndexOpens()
        {
            // What LoadSceneHelper.LoadSceneByIndex does; the build list is Menu, LoadingScene, LevelSelect, the levels.
            SceneManager.Instance.LoadScene(2);
            // Three seconds cover the load started by build index 2, the level select.
            Assert.Contains(Modal + "LevelTitle: Text \"TROPICAL\"", Run("wait 3", "show"));
            Assert.Contains("Loading level with name 'Scenes/LevelSelect'", Output);
        }

        [Fact]
        public void SavedProgressShowsStarsSatisfactionAndLocksAndOnlyUnlockedLevelsLoad()
        {
            // One star in the total but two saved on level 2: the total shown comes from STARSPROG
            // alone, and level 3, needing two, stays locked.
            PlayerPrefs.SetInt("STARSPROG", 1);
            PlayerPrefs.SetInt("L2S=FSTAR", 1);
            PlayerPrefs.SetInt("L2S=TSTAR", 1);
            PlayerPrefs.SetFloat("L2S=SATISFACTION", 72.4f);

            string tropical = Run("click Play", "wait 3", "show");
            Assert.Contains(Slot("Left") + "LeftLevelName: Text \"Level 1\"", tropical);
            // Level 1 has nothing saved and shows 0%.
            Assert.Contains(Slot("Left") + "LeftAvailable/LeftSatisfactionText: Text \"0%\"", tropical);
            Assert.Contains(Slot("Middle") + "MiddleLevelName: Text \"Level 2\"", tropical);
            Assert.Contains(Slot("Middle") + "MiddleAvailable/MiddleStar1: Image StarCompleted", tropical);
            Assert.Contains(Slot("Middle") + "MiddleAvailable/MiddleStar2: Image StarCompleted", tropical);
            Assert.Contains(Slot("Middle") + "MiddleAvailable/MiddleStar3: Image StarMissing", tropical);
            // 72.4 prints as slider 0.72 but text 73%, so the text rounds up rather than to the
            // nearest percent.
            Assert.Contains(Slot("Middle") + "MiddleAvailable/MiddleSatisfaction: Slider 0.72 (0..1)", tropical);
            Assert.Contains(Slot("Middle") + "MiddleAvailable/MiddleSatisfactionText: Text \"73%\"", tropical);
            Assert.Contains(Slot("Right") + "RightLevelName: Text \"YOU NEED\"", tropical);
            Assert.Contains(Slot("Right") + "RightRequired: Text \"x2\"", tropical);
            Assert.DoesNotContain("RightAvailable", tropical);
            Assert.Contains("LevelSelect/TotalStarsText: Text \"1/9\"", tropical);
            Assert.Contains("LevelSelect/NextButton: Button [on]", tropical);
            Assert.DoesNotContain("PreviousButton", tropical);

            // Clicking a locked level loads nothing.
            Assert.DoesNotContain("Loading level", Run("click RightLevelButton", "wait 1"));

            // The DESERT set needs 4, 6 and 8 stars, all locked at one star; as the last set it
            // has no Next button.
            string desert = Run("click NextButton", "wait 2", "show");
            Assert.Contains(Modal + "LevelTitle: Text \"DESERT\"", desert);
            Assert.Contains(Slot("Left") + "LeftLevelName: Text \"YOU NEED\"", desert);
            Assert.Contains(Slot("Left") + "LeftRequired: Text \"x4\"", desert);
            Assert.Contains(Slot("Middle") + "MiddleRequired: Text \"x6\"", desert);
            Assert.Contains(Slot("Right") + "RightRequired: Text \"x8\"", desert);
            Assert.Contains("LevelSelect/PreviousButton: Button [on]", desert);
            Assert.DoesNotContain("NextButton", Run("show"));
            Assert.DoesNotContain("Loading level", Run("click LeftLevelButton", "wait 1"));

            // Previous plays its sound and returns to the first set, where Previous is hidden.
            string back = Run("click PreviousButton", "wait 2", "show");
            Assert.Contains("♪ ButtonPrev", back);
            Assert.Contains(Modal + "LevelTitle: Text \"TROPICAL\"", back);
            Assert.DoesNotContain("PreviousButton", Run("show"));

            // An unlocked level loads through the loading screen and its progress bar.
            string level = Run("click MiddleLevelButton", "wait 3");
            Assert.Contains("Loading level with name 'Scenes/Level/Final_levels/Level_2'", level);
            Assert.Contains("+ LoadingScreen/ProgressBar: Slider", level);
            Assert.Matches(@"Loaded 'Scenes/Level/Final_levels/Level_2' in '[^']+' seconds", level);
        }

        [Fact]
        public void NextOrPreviousClickedTwiceDuringTheSlideStopsAtTheLastOrFirstSet()
        {
            // Both clicks come before the wait, so the second lands while the set is still
            // sliding; it must neither move past the last set nor throw.
            string desert = Run("click Play", "wait 3", "click NextButton", "click NextButton", "wait 3", "show");
            Assert.Contains(Modal + "LevelTitle: Text \"DESERT\"", desert);
            string tropical = Run("click PreviousButton", "click PreviousButton", "wait 3", "show");
            Assert.Contains(Modal + "LevelTitle: Text \"TROPICAL\"", tropical);
            Assert.DoesNotContain("Exception", Output);
        }

        [Fact]
        public void SavedStatisticsKeepStarsAndBestSatisfactionAndCountNewStarsExceptOnTheTutorial()
        {
            LevelProgressManager progress = LevelProgressManager.Instance;
            // From no saved progress, two targets met add two to STARSPROG.
            progress.SaveLevelStatistics(2, new LevelProgressManager.LevelStatistic { FirstTarget = true, ThirdTarget = true, Satisfaction = 80f });
            Assert.Equal(2, PlayerPrefs.GetInt("STARSPROG"));
            // Saving again keeps stars already earned, such as the third, and the higher
            // satisfaction, 80 over 55. It adds only the newly met second target: 2 + 1 = 3.
            progress.SaveLevelStatistics(2, new LevelProgressManager.LevelStatistic { FirstTarget = true, SecondTarget = true, Satisfaction = 55f });
            Assert.Equal(1, PlayerPrefs.GetInt("L2S=FSTAR"));
            Assert.Equal(1, PlayerPrefs.GetInt("L2S=SSTAR"));
            Assert.Equal(1, PlayerPrefs.GetInt("L2S=TSTAR"));
            Assert.Equal(80f, PlayerPrefs.GetFloat("L2S=SATISFACTION"));
            Assert.Equal(3, PlayerPrefs.GetInt("STARSPROG"));

            // On the tutorial the stars and satisfaction are stored, but STARSPROG stays at 3.
            progress.SaveLevelStatistics(1, new LevelProgressManager.LevelStatistic { FirstTarget = true, SecondTarget = true, Satisfaction = 90f, IsTutorial = true });
            Assert.Equal(1, PlayerPrefs.GetInt("L1S=SSTAR"));
            Assert.Equal(90f, PlayerPrefs.GetFloat("L1S=SATISFACTION"));
            Assert.Equal(3, PlayerPrefs.GetInt("STARSPROG"));

            // With 3 stars, level 3 (needing two) opens; level 1's third star stays missing
            // because only its first two targets were met.
            string shown = Run("click Play", "wait 3", "show");
            Assert.Contains(Slot("Left") + "LeftAvailable/LeftStar2: Image StarCompleted", shown);
            Assert.Contains(Slot("Left") + "LeftAvailable/LeftStar3: Image StarMissing", shown);
            Assert.Contains(Slot("Left") + "LeftAvailable/LeftSatisfactionText: Text \"90%\"", shown);
            Assert.Contains(Slot("Middle") + "MiddleAvailable/MiddleStar3: Image StarCompleted", shown);
            Assert.Contains(Slot("Middle") + "MiddleAvailable/MiddleSatisfactionText: Text \"80%\"", shown);
            Assert.Contains(Slot("Right") + "RightLevelName: Text \"Level 3\"", shown);
            Assert.Contains("LevelSelect/TotalStarsText: Text \"3/9\"", shown);
        }
    }
}
