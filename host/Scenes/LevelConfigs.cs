/*
 * Fills a level's SceneConfig in code for levels 1 to 6. Fill sets the numbers that depend on the
 * level: the guest cap, the day length and the satisfaction goal. It also sets shared guest,
 * player and cursor settings, and the three targets that Targets picks for the level. Goal and the
 * satisfaction target both pass through Describe, which writes the completion type, the amount and
 * all four texts the same way.
 */
using System.Runtime.CompilerServices;
using com.cyvitro.lifeguard.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.Guest.Config;
using PoolPartyPanic.Assets.Scripts.Guest.State.States.Tutorial;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Player.Config;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using UnityEngine;
using Mode = PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets.TargetCompletionType;

namespace PoolPartyPanic.Host
{
    /// <summary>
    /// What each level's scene file holds in its SceneConfig. Over the six levels every TargetType but None
    /// (which the pause menu and results panel can't show) is a target once, and every TargetCompletionType is used.
    /// </summary>
    public static class LevelConfigs
    {
        /// <summary>
        /// This is indexed by level - 1: level 1 gets 180 s, level 2 gets 240 s, and levels 3 to 6
        /// get 300 s. Any level outside 1 to 6 makes Fill throw when it reads this array.
        /// </summary>
        private static readonly int[] DaySeconds = { 180, 240, 300, 300, 300, 300 };

        /// <summary>
        /// For example, level 3 gives at most 6 guests, a 300 s day, a 65% satisfaction goal, and
        /// the slap, lure and pool temperature targets.
        /// </summary>
        public static void Fill(SceneConfig config, int level)
        {
            config.LevelNumber = level;
            // Only level 1 is flagged as a tutorial. The guest cap grows by one per level, from 4
            // at level 1 to 9 at level 6.
            config.IsTutorial = level == 1;
            config.SpawnerConfig = new SpawnerConfig { MaximumAmountOfGuests = 3 + level };
            config.ScoreConfig = Score(level);
            // Every level gets the same guest settings. Only the satisfaction face sprites are
            // named, and TutorialSequence is empty even for level 1.
            config.GuestConfig = new GuestConfig
            {
                TemperatureConfig = new TemperatureConfig(),
                MovementConfig = new MovementConfig(),
                States = new StateConfig { ChanceIdle = 10f, MaxTimeIdle = 8, ChanceUseSlide = 10f },
                Satisfaction = new SatisfactionConfig
                {
                    graphics = new SatisfactionConfig.SliderGraphics
                    {
                        SadFace = Build.Sprite("SadFace"),
                        AverageFace = Build.Sprite("AverageFace"),
                        HappyFace = Build.Sprite("HappyFace"),
                        SatisfactionTreshholdGraphic = Build.Sprite("SatisfactionThreshold")
                    }
                },
                TutorialSequence = new TutorialStates[0]
            };
            // Only the mouse settings are set here, and ActionToolRadius is 5 for every level.
            config.PlayerConfig = new PlayerConfig
            {
                MouseConfig = new MouseSpritesConfig
                {
                    WistleSprite = Cursor("WhistleCursor"),
                    TowelSprite = Cursor("TowelCursor"),
                    WalkSprite = Cursor("WalkCursor"),
                    IceSprite = Cursor("IceCursor"),
                    ExtinguisherSprite = Cursor("ExtinguisherCursor"),
                    SuperSoakerSprite = Cursor("SuperSoakerCursor"),
                    ParasolSprite = Cursor("ParasolCursor"),
                    SunscreenSprite = Cursor("SunscreenCursor"),
                    ActionToolRadius = 5f
                }
            };
            config.DayConfig = new DayConfig { GameplayDurationInSeconds = DaySeconds[level - 1] };
        }

        /// <summary>
        /// Builds the satisfaction target by hand and takes the other three targets from Targets.
        /// All four share the one set of target sprites made in this call.
        /// </summary>
        private static ScoreConfig Score(int level)
        {
            // Unity deserializes this field without running its only constructor (which subscribes to events).
            GuestsSatisfactionAtEndOfDayTarget satisfaction =
                (GuestsSatisfactionAtEndOfDayTarget)RuntimeHelpers.GetUninitializedObject(typeof(GuestsSatisfactionAtEndOfDayTarget));
            // The goal is 50 + 5 per level, so 55% at level 1 and 80% at level 6. Its HUD text is
            // empty. Because its constructor never ran, every field that Describe does not set
            // keeps its default.
            Describe(satisfaction, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 50 + 5 * level, "Reach {amount}% guest satisfaction", "");
            // Targets returns exactly three targets for every level, matching the three slots read
            // below.
            Target[] targets = Targets(level);
            return new ScoreConfig
            {
                SatisfactionTarget = satisfaction,
                Target1 = targets[0],
                Target2 = targets[1],
                Target3 = targets[2],
                Graphics = new ScoreConfig.TargetGraphics
                {
                    Incompleted = Build.Sprite("TargetIncompleted"),
                    Completed = Build.Sprite("TargetCompleted"),
                    Golden = Build.Sprite("TargetGolden"),
                    Incompletable = Build.Sprite("TargetIncompletable")
                }
            };
        }

        private static Target[] Targets(int level)
        {
            // Each level has its own three targets. The default case covers level 6 and any other
            // number, though DaySeconds only has entries for 1 to 6.
            switch (level)
            {
                case 1:
                    return new[]
                    {
                        Goal(TargetType.TowelTimesUsed, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 3, "Use the towel {amount} times", "Towel {current}/{amount}"),
                        Goal(TargetType.WhistleTimesUsed, Mode.HAVE_MORE_THAN, 1, "Blow the whistle more than {amount} time", "Whistle {current}/{amount}"),
                        Goal(TargetType.ParasolTimesOpened, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 2, "Open a parasol {amount} times", "Parasols {current}/{amount}")
                    };
                case 2:
                    return new[]
                    {
                        Goal(TargetType.SunscreensApplied, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 3, "Put sunscreen on {amount} guests", "Sunscreen {current}/{amount}"),
                        Goal(TargetType.GuestsBurned, Mode.HAVE_LESS_THAN, 2, "Let fewer than {amount} guests catch fire", "Fires {current}/{amount}", true),
                        Goal(TargetType.SlideTimesUsed, Mode.HAVE_EXACTLY, 1, "Go down the slide exactly {amount} time", "Slide {current}/{amount}")
                    };
                case 3:
                    return new[]
                    {
                        Goal(TargetType.TowelGuestsHitTotal, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 10, "Slap guests {amount} times with the towel", "Slaps {current}/{amount}"),
                        Goal(TargetType.WhistleGuestsFollowedTotal, Mode.HAVE_MORE_THAN, 5, "Lure more than {amount} guests with the whistle", "Lured {current}/{amount}"),
                        Goal(TargetType.PoolMaxTemperature, Mode.HAVE_MAXIMUM_INCLUDING_AMOUNT, 30, "Keep the pool at {amount} degrees or cooler", "Pool {current}/{amount} degrees")
                    };
                case 4:
                    return new[]
                    {
                        Goal(TargetType.GuestsMaxBurning, Mode.HAVE_MAXIMUM_INCLUDING_AMOUNT, 2, "Never let more than {amount} guests burn at once", "Burning {current}/{amount}"),
                        Goal(TargetType.TowelGuestsHitInASingleWhip, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 2, "Hit {amount} guests with one whip of the towel", "One whip {current}/{amount}"),
                        Goal(TargetType.SupersoakerUsedTime, Mode.HAVE_MORE_THAN, 20, "Spray the super soaker for more than {amount} seconds", "Soaker {current}/{amount} s")
                    };
                case 5:
                    return new[]
                    {
                        Goal(TargetType.GuestsBurnedToDeath, Mode.HAVE_LESS_THAN, 2, "Let fewer than {amount} guests burn to a crisp", "Burned {current}/{amount}", true),
                        Goal(TargetType.WhistleGuestsFollowedInSingleWhistle, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 3, "Lure {amount} guests with one whistle", "One whistle {current}/{amount}"),
                        Goal(TargetType.GuestMaxInPool, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 4, "Have {amount} guests in the pool at once", "In the pool {current}/{amount}")
                    };
                default:
                    return new[]
                    {
                        Goal(TargetType.GuestMaxSatisfaction, Mode.HAVE_MORE_THAN, 90, "Get the guests over {amount}% satisfied", "Best {current}%/{amount}%"),
                        Goal(TargetType.TowelAccuracy, Mode.HAVE_MINIMUM_INCLUDING_AMOUNT, 75, "Hit a guest with {amount}% of your whips", "Accuracy {current}%/{amount}%"),
                        Goal(TargetType.PoolTemperatureAtEndOfLevel, Mode.HAVE_LESS_THAN, 30, "End the day with the pool under {amount} degrees", "Pool {current}/{amount} degrees", true)
                    };
            }
        }

        /// <summary>
        /// atEndOfDay defaults to false. Every HAVE_LESS_THAN goal in Targets passes true, and no
        /// other goal does.
        /// </summary>
        private static Target Goal(TargetType type, Mode mode, float amount, string description, string hud, bool atEndOfDay = false)
        {
            // Each goal gets a new BaseTarget, so no two targets share details.
            BaseTarget details = new BaseTarget();
            Describe(details, mode, amount, description, hud);
            // This is set after Describe, which does not touch this flag.
            details.CheckLessThanAtEndOfDay = atEndOfDay;
            return new Target { TargetType = type, TargetDetails = details };
        }

        private static void Describe(BaseTarget target, Mode mode, float amount, string description, string hud)
        {
            target.TargetCompletionType = mode;
            target.Amount = amount;
            target.Description = description;
            target.TargetHudDescription = hud;
            // The completed and failed texts reuse the description with its placeholders still in
            // it. For example, level 1's towel goal fails with "Use the towel {amount} times:
            // missed ({current})".
            target.TargetCompletedText = description + ": done ({current})";
            target.TargetFailedText = description + ": missed ({current})";
        }

        private static Texture2D Cursor(string name)
        {
            // Each cursor gets a new blank 32 x 32 texture named after it.
            Texture2D texture = new Texture2D(32, 32);
            texture.name = name;
            return texture;
        }
    }
}
