/*
 * Fills a pre-level panel on the score screen with the current level's satisfaction target and
 * three targets, and wires its Continue and Main Menu buttons to the ScoreScreen. Start checks the
 * references it needs, reads the ScoreConfig of SceneManager's current scene and the level's saved
 * statistics from LevelProgressManager, then passes each target to a setter. The setter puts the
 * target's amount into its description and picks a buoy sprite from whether that target was
 * completed before.
 */
using System.Text.RegularExpressions;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;
using Log = PoolPartyPanic.Assets.Scripts.Utils.Log;

namespace PoolPartyPanic.Assets.Scripts.UI.ScoreScreenScripts
{
    public class ScoreScreenTargetsBeforeLevelPanel : MonoBehaviour
    {
        // Need: Continue button, Main Menu Button, 3 stars, 3 texts
        [SerializeField]
        private ScoreScreen _scoreScreen;
        [SerializeField]
        private Button _continueButton;
        [SerializeField]
        private Button _returnToMainMenuButton;
        public Sprite BouyTargetNotYetCompleted;
        public Sprite BouyTargetCompleted;
        public Text SatisfactionTargetText;
        public Text Target1Text;
        public Image Target1Star;
        public Text Target2Text;
        public Image Target2Star;
        public Text Target3Text;
        public Image Target3Star;
        private ScoreConfig _scoreConfig;

        private void Start()
        {
            // Checks set one flag instead of returning early, so a misconfigured panel logs every
            // missing reference at once; any failure leaves the buttons unwired and the texts
            // untouched.
            bool failed = false;
            if (_scoreScreen == null)
            {
                Log.Error(Log.Regards.Design, "Scorescreen not set on {0}.. Functionality will be turned off", this);
                failed = true;
            }
            if (_continueButton == null || _returnToMainMenuButton == null)
            {
                Log.Error(Log.Regards.Design, "Continue/Menu button is not set up in {0}, Cannot start game without!", this);
                failed = true;
            }
            if(Target1Text == null || Target1Star == null || Target2Text == null || Target2Star == null || Target3Text == null || Target3Star == null)
            {
                Log.Error(Log.Regards.Design, "One or more Target variables are not set in {0}", this);
                failed = true;
            }
            if (failed)
                return;


            _continueButton.onClick.AddListener(_scoreScreen.CloseScoreScreen);
            _returnToMainMenuButton.onClick.AddListener(() => _scoreScreen.LoadLevelSelect());
            _scoreConfig = SceneManager.Instance.CurrentSceneInfo.ScoreConfig;
            // Statistics are looked up by the current scene's level number; their FirstTarget,
            // SecondTarget and ThirdTarget flags choose the star sprites below.
            LevelProgressManager.LevelStatistic statistics = LevelProgressManager.Instance.GetLevelStatistics(SceneManager.Instance.CurrentSceneInfo.LevelNumber);
            BaseTarget satisfactionTarget = _scoreConfig.SatisfactionTarget;
            BaseTarget target1 = _scoreConfig.Target1.TargetDetails;
            BaseTarget target2 = _scoreConfig.Target2.TargetDetails;
            BaseTarget target3 = _scoreConfig.Target3.TargetDetails;
            // SatisfactionTargetText is not among the checked references; SetSatisfactionInfo
            // skips it when it is null.
            SetSatisfactionInfo(satisfactionTarget, SatisfactionTargetText);
            SetTargetInformation(Target1Star, Target1Text, statistics.FirstTarget, target1);
            SetTargetInformation(Target2Star, Target2Text, statistics.SecondTarget, target2);
            SetTargetInformation(Target3Star, Target3Text, statistics.ThirdTarget, target3);
        }

        /// <summary>
        /// Replaces every {amount} in the description with the amount rounded down, formatted with
        /// the invariant culture: "Keep {Amount} guests happy" with Amount 7.9 becomes "Keep 7
        /// guests happy".
        /// </summary>
        private void SetSatisfactionInfo(BaseTarget satisfactionTarget, Text satisfactionInfoText)
        {
            if (satisfactionInfoText != null)
            {
                // (?i) makes the match ignore letter case; the braces match literally because they
                // form no valid quantifier.
                Regex amountRegex = new Regex("(?i){amount}");
                int amount = Mathf.FloorToInt(satisfactionTarget.Amount);
                if (satisfactionInfoText != null)
                {
                    // A null or empty description becomes an empty string, so Replace never gets
                    // null.
                    satisfactionInfoText.text = satisfactionTarget.Description == null || satisfactionTarget.Description.Equals(string.Empty) ? string.Empty : satisfactionTarget.Description;
                    satisfactionInfoText.text = amountRegex.Replace(satisfactionInfoText.text, amount.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// The amount goes in through its own ToString, without rounding. A null target gives an
        /// empty text, but the sprite is still set from prevCompleted.
        /// </summary>
        private void SetTargetInformation(Image image, Text text, bool prevCompleted, BaseTarget target)
        {
            Regex amountRegex = new Regex("(?i){amount}");
            text.text = target == null ? string.Empty : amountRegex.Replace(target.Description, target.Amount.ToString());
            image.sprite = prevCompleted ? BouyTargetCompleted : BouyTargetNotYetCompleted;
        }
    }
}
