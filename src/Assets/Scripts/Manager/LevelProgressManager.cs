/*
 * Saves each level's results through SaveManager and keeps a running total of stars.
 * SaveLevelStatistics merges new results into the stored ones, so a target once met stays met and
 * satisfaction keeps its best value. It then writes the merged values back and raises
 * LevelSavedEvent. If stars were newly earned, it adds them to the stored total and raises
 * AchievedStarsEvent.
 */
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Manager
{
    public class LevelProgressManager : MonoSingleton<LevelProgressManager>
    {
        public delegate void LevelSavedEventHandler(LevelStatistic statistics);

        public delegate void AchievedStarsEventHandler(int stars);

        /// <summary>
        /// Key pattern of level number plus field key. For example, level 3's first star is stored
        /// under "L3S=FSTAR".
        /// </summary>
        public const string SaveFormat = "L{0}S={1}";
        private const string FirstStarKey = "FSTAR";
        private const string SecondStarKey = "SSTAR";
        private const string ThirdStarKey = "TSTAR";
        private const string SatisfactionKey = "SATISFACTION";
        public event LevelSavedEventHandler LevelSavedEvent;
        public event AchievedStarsEventHandler AchievedStarsEvent;

        private LevelProgressManager()
        {
        }

        /// <summary>
        /// A level that was never saved reads back as all targets false and satisfaction 0, from
        /// the getter defaults.
        /// </summary>
        public LevelStatistic GetLevelStatistics(int level)
        {
            return new LevelStatistic
            {
                FirstTarget = SaveManager.Instance.GetBoolean(string.Format(SaveFormat, level, FirstStarKey)),
                SecondTarget = SaveManager.Instance.GetBoolean(string.Format(SaveFormat, level, SecondStarKey)),
                ThirdTarget = SaveManager.Instance.GetBoolean(string.Format(SaveFormat, level, ThirdStarKey)),
                Satisfaction = SaveManager.Instance.GetFloat(string.Format(SaveFormat, level, SatisfactionKey))
            };
        }

        public void SaveLevelStatistics(int level, LevelStatistic statistics)
        {
            // Merge changes the given statistics in place. It must run before the saves below, so
            // that the merged values are stored and passed to the event.
            var totalStarsSinceLastLevelWasLoaded = statistics.Merge(GetLevelStatistics(level));

            SaveManager.Instance.SaveBoolean(string.Format(SaveFormat, level, FirstStarKey), statistics.FirstTarget);
            SaveManager.Instance.SaveBoolean(string.Format(SaveFormat, level, SecondStarKey), statistics.SecondTarget);
            SaveManager.Instance.SaveBoolean(string.Format(SaveFormat, level, ThirdStarKey), statistics.ThirdTarget);
            SaveManager.Instance.SaveFloat(string.Format(SaveFormat, level, SatisfactionKey), statistics.Satisfaction);

            if (LevelSavedEvent != null)
            {
                LevelSavedEvent(statistics);
            }

            // Example: stored first star only, and this run meets the first and third targets.
            // Merge returns 1, so the total rises by 1. A tutorial run always returns 0 here.
            if (totalStarsSinceLastLevelWasLoaded != 0)
            {
                SaveManager.Instance.SaveInteger("STARSPROG",
                    GetTotalStarProgression() + totalStarsSinceLastLevelWasLoaded);

                if (AchievedStarsEvent != null)
                {
                    AchievedStarsEvent(totalStarsSinceLastLevelWasLoaded);
                }
            }
        }

        public int GetTotalStarProgression()
        {
            return SaveManager.Instance.GetInteger("STARSPROG");
        }

        private void Start()
        {
            Log.Info(Log.Regards.Development, "The {0} has been created", this);
        }

        public class LevelStatistic
        {
            public bool FirstTarget;
            public bool SecondTarget;
            public bool ThirdTarget;
            public float Satisfaction;

            public bool IsTutorial;

            /// <summary>
            /// Counts the met targets, from 0 to 3.
            /// </summary>
            public int Stars
            {
                get
                {
                    var stars = 0;
                    if (FirstTarget)
                    {
                        stars++;
                    }

                    if (SecondTarget)
                    {
                        stars++;
                    }

                    if (ThirdTarget)
                    {
                        stars++;
                    }

                    return stars;
                }
                // The private setter only logs a warning and does not change the count.
                private set { Log.Warn(Log.Regards.Development, "Setting stars to {0} failed, Cant Set Stars!", value); }
            }

            /// <summary>
            /// Returns how many targets this run met that oldStats had not, then ORs the targets
            /// together and keeps the larger satisfaction.
            /// </summary>
            public int Merge(LevelStatistic oldStats)
            {
                var newlyEarnedStars = 0;

                if (FirstTarget && !oldStats.FirstTarget)
                {
                    newlyEarnedStars++;
                }

                if (SecondTarget && !oldStats.SecondTarget)
                {
                    newlyEarnedStars++;
                }

                if (ThirdTarget && !oldStats.ThirdTarget)
                {
                    newlyEarnedStars++;
                }

                FirstTarget = FirstTarget || oldStats.FirstTarget;
                SecondTarget = SecondTarget || oldStats.SecondTarget;
                ThirdTarget = ThirdTarget || oldStats.ThirdTarget;
                Satisfaction = Satisfaction > oldStats.Satisfaction ? Satisfaction : oldStats.Satisfaction;

                // IsTutorial is never saved, so only the value set on the new run's statistics
                // counts here.
                return IsTutorial ? 0 : newlyEarnedStars;
            }
        }
    }
}
