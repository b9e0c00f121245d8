/*
 * Plays the results sequence on the score screen and records the outcome. CheckTargets is called
 * by ScoreScreen once this panel is active. It loads the level's ScoreConfig and the earlier saved
 * statistics, fills in the target texts, pre-marks stars earned on earlier runs and starts
 * ShowTargets. ShowTargets then runs a fixed order: bump each target star in turn, fill the
 * satisfaction slider, bump all stars to their final sprites, write the satisfaction text, save,
 * and enable the buttons. Child coroutines report completion through the shared _isGrowingStars
 * flag, and _starsCompleted carries a star count across the bumps to pick sounds.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using PoolPartyPanic.Assets.Scripts.Guest.Config;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace PoolPartyPanic.Assets.Scripts.UI.ScoreScreenScripts
{
    public class ScoreScreenResultsPanel : MonoBehaviour
    {
        #region Private Fields

        // STATIC DATA - this does not change during the scene as this data is loaded in with the level
        private ScoreConfig _scoreConfig;

        // target details
        private BaseTarget _satisfactionTargetDetails;
        /// <summary>
        /// These are filled from ScoreConfig in CheckTargets; a null target is treated as not
        /// completed by the helpers below.
        /// </summary>
        private BaseTarget _target1Details;
        private BaseTarget _target2Details;
        private BaseTarget _target3Details;
        /// <summary>
        /// These are the statistics saved for this level before this run; their target flags mark
        /// stars already earned, which keep the StarAlreadyCompleted sprite through the whole
        /// animation.
        /// </summary>
        private LevelProgressManager.LevelStatistic _oldStats;

        // animation stuff
        private float _smoothSpeed;
        /// <summary>
        /// This is a handshake flag: the caller sets it true before starting a bump coroutine, then
        /// waits until the coroutine clears it.
        /// </summary>
        private bool _isGrowingStars;
        /// <summary>
        /// This counts stars treated as completed during the single bumps; it picks StarOne,
        /// StarTwo or FinalBumpedStars and gates the end jingle in BumpStars.
        /// </summary>
        private int _starsCompleted;
        /// <summary>
        /// This limits the satisfaction-goal sound to a single play; nothing here clears it again.
        /// </summary>
        private bool _pinged;

        #endregion

        #region Inspector Fields

        [SerializeField] private ScoreScreen _scoreScreen;
        [SerializeField] private Button _returnToMainMenuButton;
        [SerializeField] private Button _restartLevelButton;

        /// <summary>
        /// There are three star states: not reached, reached this run, and already earned; the last
        /// one is also given to completed targets once satisfaction is met.
        /// </summary>
        [Header("Sprites")]
        public Sprite StarTargetNotYetCompleted;
        public Sprite StarTargetCompleted;
        public Sprite StarAlreadyCompleted;

        [Header("Targets")]
        
        // target objects
        public Image Target1Star;
        public Text Target1Text;
        public Image Target2Star;
        public Text Target2Text;
        public Image Target3Star;
        public Text Target3Text;

        [Header("Satisfaction")]
        
        // satisfaction objects
        public Text SatisfactionTargetText;
        public Slider SatisfactionSlider;
        public Text SatisfactionValue;
        public RectTransform SatisfactionFace;
        public SatisfactionConfig.SliderGraphics SliderGraphic;
        public Image Threshold;

        #endregion

        #region MonoBehaviour Methods

        private void Start()
        {
            // Without the ScoreScreen reference the buttons are neither wired nor disabled.
            if (_scoreScreen == null)
            {
                Log.Warn(Log.Regards.Design, "Scorescreen not set on {0}.. Functionality will be turned off", transform);
                return;
            }

            if (_returnToMainMenuButton != null)
            {
                // This listener loads the level select scene.
                _returnToMainMenuButton.onClick.AddListener(() => { _scoreScreen.LoadLevelSelect(); });
                // Both buttons stay non-interactable until ShowTargets reaches its end, after the
                // save.
                _returnToMainMenuButton.interactable = false;
            }

            if (_restartLevelButton != null)
            {
                _restartLevelButton.onClick.AddListener(() => { _scoreScreen.RestartLevel(); });
                _restartLevelButton.interactable = false;
            }
        }

        #endregion

        #region Public Methods

        public void CheckTargets()
        {
            // load the score config and current targets
            _scoreConfig = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.ScoreConfig;
            _satisfactionTargetDetails = _scoreConfig.SatisfactionTarget;
            _target1Details = _scoreConfig.Target1.TargetDetails;
            _target2Details = _scoreConfig.Target2.TargetDetails;
            _target3Details = _scoreConfig.Target3.TargetDetails;
            // This is read before anything is saved, so it holds the previous run's flags.
            _oldStats = MonoSingleton<LevelProgressManager>.Instance
                .GetLevelStatistics(MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.LevelNumber);

            // A missing target only triggers a warning; the rest still runs, and the helpers skip
            // null targets.
            if (!FieldsAreSet())
            {
                Log.Warn(Log.Regards.Design, "Not al targets are set! {0} functionality might be broken.", this);
            }

            // set text and star/check for each target
            PreSetTargetInfo(_target1Details, Target1Text, Target1Star, _oldStats.FirstTarget);
            PreSetTargetInfo(_target2Details, Target2Text, Target2Star, _oldStats.SecondTarget);
            PreSetTargetInfo(_target3Details, Target3Text, Target3Star, _oldStats.ThirdTarget);

            // set some stuff for satisfaction to "zero"
            SatisfactionSlider.value = 0;
            // The face is reset to x 0, the left end of the 450-pixel bar, and keeps its height.
            SatisfactionFace.localPosition = new Vector3(0, SatisfactionFace.localPosition.y);
            SatisfactionTargetText.text = string.Empty;
            
            // show where the target is on the slider
            Threshold.GetComponent<RectTransform>().localPosition = new Vector3
                { x = Calculator.Map(_scoreConfig.SatisfactionTarget.Amount, 0f, 100f ,0f, 450f), y = Threshold.GetComponent<RectTransform>().localPosition.y};

            // onto the animation and JUICY stuff <3
            StartCoroutine(ShowTargets());
        }

        public bool FieldsAreSet()
        {
            // A null target only counts as unset here; it is still shown with no text change and a
            // not-completed star.
            if (_target1Details == null || _target2Details == null || _target3Details == null)
            {
                return false;
            }

            if (_scoreConfig == null)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Private Methods

        private void PreSetTargetInfo(BaseTarget targetDetails, Text targetText, Image targetStar, bool WasCompleted)
        {
            // A null target leaves its text and star untouched.
            if (targetDetails == null) return;
            // In .NET regex a brace pair that is not a valid quantifier matches literally, so
            // these patterns match the placeholders {amount} and {current} in any letter case.
            var rgxAmount = new Regex(@"(?i){amount}");
            var rgxCurrent = new Regex(@"(?i){current}");
            // Values are rounded up, so an amount of 2.1 shows as 3.
            var amount = Mathf.CeilToInt(targetDetails.Amount);
            var current = Mathf.CeilToInt(targetDetails.CurrentValue);
            
            if (targetText != null)
            {
                // if completed - replace all {...} in completed text
                if (targetDetails.Completed)
                {
                    // A null or empty template yields empty text. Otherwise {amount} is replaced
                    // here and {current} in the next step, so either template may use both
                    // placeholders.
                    targetText.text = targetDetails.TargetCompletedText == null || targetDetails.TargetCompletedText.Equals(string.Empty)
                        ? string.Empty
                        : rgxAmount.Replace(targetDetails.TargetCompletedText, amount.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    targetText.text = targetDetails.TargetFailedText == null || targetDetails.TargetFailedText.Equals(string.Empty)
                        ? string.Empty
                        : rgxAmount.Replace(targetDetails.TargetFailedText, amount.ToString(CultureInfo.InvariantCulture));
                }

                targetText.text = rgxCurrent.Replace(targetText.text, current.ToString(CultureInfo.InvariantCulture));

                // if the star was already completed, already set it as a completed star
                if (targetStar != null && WasCompleted)
                {
                    targetStar.sprite = StarAlreadyCompleted;
                }
            }
        }

        private void UpdateSlider()
        {
            // SmoothDamp eases the slider toward the target's CurrentValue with a smooth time of
            // 12.5 and keeps the velocity in _smoothSpeed between frames. The percentage text is
            // the slider value times 100, rounded up, so 0.634 reads 64%.
            SatisfactionSlider.value = Mathf.SmoothDamp(SatisfactionSlider.value, _satisfactionTargetDetails.CurrentValue, ref _smoothSpeed, 12.5f);

            // face must follow the slider (450 is size of the slider bar in pixels)
            SatisfactionFace.localPosition =
                new Vector3(Calculator.Map(SatisfactionSlider.value, 0, 1, 0, 450), SatisfactionFace.localPosition.y);

            // set the satisfaction to the %
            SatisfactionValue.text = $"{Mathf.CeilToInt(Calculator.Map(SatisfactionSlider.value, 0, 1, 0, 100))}%";
            
            // set the color based on satisfied or not
            SatisfactionSlider.fillRect.GetComponent<Image>() .color = SatisfactionSlider.value <=
                                                                       Calculator.Map(_satisfactionTargetDetails.Amount, 0, 100,
                                                                           0, 1)
                ? SliderGraphic.SadColor
                : SliderGraphic.HappyColor;

            // The face and the fill colour follow the same rule: a value at or below Amount / 100
            // counts as sad. With a target of 60, a value of 0.60 is still sad and 0.61 is happy.
            SatisfactionFace.GetComponent<Image>().sprite =
                SatisfactionSlider.value <= Calculator.Map(_satisfactionTargetDetails.Amount, 0, 100, 0, 1)
                    ? SliderGraphic.SadFace
                    : SliderGraphic.HappyFace;

            // This plays once, on the first frame the slider passes the threshold.
            if (SatisfactionSlider.value > Calculator.Map(_satisfactionTargetDetails.Amount, 0, 100, 0, 1) && !_pinged)
            {
                MonoSingleton<AudioManager>.Instance.PlaySoundEffect(AudioManager.SoundEffect.SatisfactionGoalReached);
                _pinged = true;
            }
        }

        private void UpdateTargetStar(BaseTarget target, Image star, bool isGolden, bool satisfied = false, bool destuct = false)
        {
            // Stars earned before this run are left alone, keeping the StarAlreadyCompleted sprite
            // set in PreSetTargetInfo.
            if (isGolden)
            {
                return;
            }

            // This is used when satisfaction failed: every star not earned before is reset to
            // not-yet-completed, whatever its own target did.
            if (destuct)
            {
                star.sprite = StarTargetNotYetCompleted;
                return;
            }
            
            // Otherwise a completed target gets StarAlreadyCompleted when satisfied is set, which
            // happens in the final bump, or StarTargetCompleted during the single bumps; any other
            // target gets StarTargetNotYetCompleted.
            star.sprite = target != null && target.Completed
                ? satisfied
                    ? StarAlreadyCompleted
                    : StarTargetCompleted
                : StarTargetNotYetCompleted;
        }

        private void PlayTargetBumpSound(bool completed)
        {
            // For example, with targets 1 and 3 completed, target 2 not, and none earned before,
            // the sounds are StarOne, FailedStar, then StarTwo.
            if (completed)
            {
                _starsCompleted++;
                MonoSingleton<AudioManager>.Instance.PlaySoundEffect(_starsCompleted == 3
                    ? AudioManager.SoundEffect.FinalBumpedStars
                    : _starsCompleted == 2
                        ? AudioManager.SoundEffect.StarTwo
                        : AudioManager.SoundEffect.StarOne);
            }
            else
            {
                MonoSingleton<AudioManager>.Instance.PlaySoundEffect(AudioManager.SoundEffect.FailedStar);
            }
        }

        private void SaveTargets()
        {
            // Target flags come from this run only and also require the satisfaction target, so a
            // failed satisfaction saves all three as false; Satisfaction stores the raw
            // CurrentValue.
            var levelStats = new LevelProgressManager.LevelStatistic
            {
                FirstTarget = _satisfactionTargetDetails.Completed && (_target1Details != null && _target1Details.Completed),
                SecondTarget = _satisfactionTargetDetails.Completed && (_target2Details != null && _target2Details.Completed),
                ThirdTarget = _satisfactionTargetDetails.Completed && (_target3Details != null && _target3Details.Completed),
                Satisfaction = _satisfactionTargetDetails.CurrentValue,
                IsTutorial = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.IsTutorial,
            };
            MonoSingleton<LevelProgressManager>.Instance.SaveLevelStatistics(
                MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.LevelNumber, levelStats);
        }

        private IEnumerator ShowTargets()
        {
            // wait first before the screen appears
            yield return new WaitForSeconds(2.1f);

            // Each bump is awaited before the next starts, so the stars animate one after another
            // and _starsCompleted counts them in order.
            _isGrowingStars = true;
            StartCoroutine(BumpSingleStar(Target1Star, _target1Details, _oldStats.FirstTarget));
            yield return new WaitUntil(() => !_isGrowingStars);

            _isGrowingStars = true;
            StartCoroutine(BumpSingleStar(Target2Star, _target2Details, _oldStats.SecondTarget));
            yield return new WaitUntil(() => !_isGrowingStars);

            _isGrowingStars = true;
            StartCoroutine(BumpSingleStar(Target3Star, _target3Details, _oldStats.ThirdTarget));
            yield return new WaitUntil(() => !_isGrowingStars);

            yield return new WaitForSeconds(.5f);
            
            // add a slider sound
            var sliderSource = gameObject.AddComponent<AudioSource>();
            sliderSource.clip =
                MonoSingleton<AudioManager>.Instance.AudioFiles.SliderFiller.AudioClip;
            sliderSource.volume =
                MonoSingleton<GameManager>.Instance.SfxVolume;
            sliderSource.Play();

            // animate the satisfaction slider
            while (SatisfactionSlider.value <
                   Calculator.Map(_satisfactionTargetDetails.CurrentValue, 0, 100, 0, 1))
            {
                // The loop runs once per frame until the slider reaches CurrentValue mapped from
                // 0–100 onto 0–1; a value of 70 stops it at 0.7.
                UpdateSlider();
                yield return new WaitForEndOfFrame();
            }

            sliderSource.Stop();
            // The text is set to the exact rounded-up value, because the text written each frame
            // came from the eased slider position.
            SatisfactionValue.text = $"{Mathf.CeilToInt(_satisfactionTargetDetails.CurrentValue)}%";

            if (!_satisfactionTargetDetails.Completed)
            {
                MonoSingleton<AudioManager>.Instance.PlaySoundEffect(AudioManager.SoundEffect.SatisfactionGoalFailed);
            }
            
            yield return new WaitForSeconds(1.2f);

            // bump the stars
            _isGrowingStars = true;
            // BumpStars sets the final sprites of all three stars together, based on the
            // satisfaction result.
            StartCoroutine(BumpStars());
            yield return new WaitUntil(() => !_isGrowingStars);

            // set the final amount text
            var rgxAmount = new Regex(@"(?i){amount}");
            var rgxCurrent = new Regex(@"(?i){current}");
            var amount = Mathf.CeilToInt(_satisfactionTargetDetails.Amount);
            var current = Mathf.CeilToInt(_satisfactionTargetDetails.CurrentValue);
            string formatted;
            
            // {current} is replaced before {amount} in the satisfaction template, and both values
            // are rounded up.
            if (_satisfactionTargetDetails.Completed)
            {
                formatted = rgxCurrent.Replace(_scoreConfig.SatisfactionTarget.TargetCompletedText, current.ToString());
                formatted = rgxAmount.Replace(formatted, amount.ToString());
            }
            else
            {
                formatted = rgxCurrent.Replace(_scoreConfig.SatisfactionTarget.TargetFailedText, current.ToString());
                formatted = rgxAmount.Replace(formatted, amount.ToString());
            }
            
            SatisfactionTargetText.text = formatted;

            yield return new WaitForSeconds(.5f);

            // save the targets and enable the buttons
            SaveTargets();
            
            // The buttons are enabled only after SaveTargets, so leaving through them cannot skip
            // the save.
            if (_returnToMainMenuButton != null)
                _returnToMainMenuButton.interactable = true;
            if (_restartLevelButton != null)
                _restartLevelButton.interactable = true;
        }

        private IEnumerator BumpStars()
        {
            // All three stars grow by 0.02 per frame until Target1's x scale reaches 1.2, about
            // ten frames from 1.0. The other two follow Target1's count, so they are expected to
            // start at the same scale.
            var upScaleFactor = new Vector3(.02f, .02f, 0);

            // first, bump up the stars
            while (Target1Star.GetComponent<RectTransform>().localScale.x < 1.2)
            {
                ScaleStarObject(Target1Star.GetComponent<RectTransform>(), upScaleFactor);
                ScaleStarObject(Target2Star.GetComponent<RectTransform>(), upScaleFactor);
                ScaleStarObject(Target3Star.GetComponent<RectTransform>(), upScaleFactor);
                yield return new WaitForEndOfFrame();
            }
            
            // set the correct sprites
            if (!_satisfactionTargetDetails.Completed)
            {
                // With satisfaction failed, destuct resets each star not earned before; the
                // satisfied argument plays no part in this branch.
                UpdateTargetStar(
                    _target1Details, Target1Star, _oldStats.FirstTarget,
                    false, true);
                UpdateTargetStar(
                    _target2Details, Target2Star, _oldStats.SecondTarget,
                    false, true);
                UpdateTargetStar(
                    _target3Details, Target3Star, _oldStats.ThirdTarget,
                    false, true);
            }
            else
            {
                // With satisfaction met, completed targets move from StarTargetCompleted to
                // StarAlreadyCompleted.
                UpdateTargetStar(
                    _target1Details, Target1Star, _oldStats.FirstTarget, true);
                UpdateTargetStar(
                    _target2Details, Target2Star, _oldStats.SecondTarget, true);
                UpdateTargetStar(
                    _target3Details, Target3Star, _oldStats.ThirdTarget, true);
            }

            // we play end jingle if all 3 stars are completed!
            if (_starsCompleted == 3 && _satisfactionTargetDetails.Completed)
            {
                // FinalBumpedStars plays here as well as on the third single bump.
                MonoSingleton<AudioManager>.Instance.PlaySoundEffect(AudioManager.SoundEffect.FinalBumpedStars);
            }

            // now, bump 'em down again
            var downScaleFactor = new Vector3(-.02f, -.02f, 0);

            // Shrinking runs while x is at least 1, so the loop stops on the first frame below 1.
            while (Target1Star.GetComponent<RectTransform>().localScale.x >= 1f)
            {
                ScaleStarObject(Target1Star.GetComponent<RectTransform>(), downScaleFactor);
                ScaleStarObject(Target2Star.GetComponent<RectTransform>(), downScaleFactor);
                ScaleStarObject(Target3Star.GetComponent<RectTransform>(), downScaleFactor);
                
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForEndOfFrame();
            // Clearing the flag lets ShowTargets go on to the satisfaction text.
            _isGrowingStars = false;
        }

        private IEnumerator BumpSingleStar(Image star, BaseTarget target, bool completed)
        {
            var upScaleFactor = new Vector3(.02f, .02f, 0);

            // The sprite changes at the top of the bump, between the grow and shrink loops. The
            // completed argument is the earlier-run flag, so an earned star also counts toward the
            // bump sound even if this run's target failed.
            var rectTransform = star.GetComponent<RectTransform>();

            // first, bump up the star
            while (rectTransform.localScale.x < 1.2)
            {
                ScaleStarObject(rectTransform, upScaleFactor);

                yield return new WaitForEndOfFrame();
            }

            // set the correct sprite
            UpdateTargetStar(target, star, completed);
            
            // play sfx
            PlayTargetBumpSound((target != null && target.Completed) || completed);

            // now, bump it down again
            var downScaleFactor = new Vector3(-.02f, -.02f, 0);
            while (rectTransform.localScale.x >= 1f)
            {
                ScaleStarObject(rectTransform, downScaleFactor);

                yield return new WaitForEndOfFrame();
            }

            // This half-second pause is part of the wait ShowTargets sees before it starts the
            // next star.
            yield return new WaitForSeconds(.5f);
            
            _isGrowingStars = false;
        }

        private void ScaleStarObject(RectTransform tranform, Vector3 scaleFactor)
        {
            // The step is added to the current scale rather than set, so each call moves the scale
            // by the given amount.
            tranform.localScale += scaleFactor;
        }

        #endregion
    }
}
