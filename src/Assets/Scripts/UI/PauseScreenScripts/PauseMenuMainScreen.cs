/*
 * Wires the pause menu's main-screen buttons to resume, settings, restart, return to level select
 * and quit. It also fills three target slots with icons and text for the current level.
 * UpdateTargets reads the scene's ScoreConfig and the saved level statistics. UpdateTarget then
 * picks a sprite for each target and fills the {amount} and {current} placeholders in its HUD
 * description.
 */
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using PoolPartyPanic.Assets.Scripts.UI.PauseScreenScripts;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// PauseMenuMainScreen
/// 
/// Script has all the functionality for the PauseMenu main screen
/// </summary>
public class PauseMenuMainScreen : MonoBehaviour
{
    [SerializeField]
    private PauseMenu _pauseMenu;

    [SerializeField]
    private Button _resumeButton;

    [SerializeField]
    private Button _restartButton;

    [SerializeField]
    private Button _settingsButton;

    [SerializeField]
    private Button _backButton;

    [SerializeField]
    private Button _quitButton;

    public Button RestartButton
    {
        // Exposed so PauseMenu can switch the button's interactability before and after the
        // countdown.
        get { return _restartButton; }
    }

    [Header("Targets")]
    public Image Target1Image;
    public Text Target1Text;
    public Image Target2Image;
    public Text Target2Text;
    public Image Target3Image;
    public Text Target3Text;

    void Start ()
    {
        // Without a PauseMenu, no listener is registered, so every button does nothing.
        if (_pauseMenu == null)
        {
            Log.Error(Log.Regards.Design, "PauseMenu not set on PauseMenuMainScreen.. Functionality will be turned off");
            return;
        }
        if (_resumeButton != null)
        {
            // Resume reuses ClosePauseScreen, which also clears GameManager.Paused.
            _resumeButton.onClick.AddListener(_pauseMenu.ClosePauseScreen);
        }
        if (_settingsButton != null)
        {
            _settingsButton.onClick.AddListener(() => _pauseMenu.SwitchScreen((int)PauseMenu.PauseMenuScreen.SettingsScreen));
        }
        if (_restartButton != null)
        {
            _restartButton.onClick.AddListener(() => MonoSingleton<SceneManager>.Instance.RestartScene());
        }
        if (_backButton != null)
        {
            _backButton.onClick.AddListener(() => MonoSingleton<SceneManager>.Instance.LoadScene("Scenes/LevelSelect"));
        }
        if (_quitButton != null)
        {
            _quitButton.onClick.AddListener(() => Application.Quit());
        }
    }

    public void UpdateTargets()
    {
        var scoreConfig = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.ScoreConfig;
        var stats =
        MonoSingleton<LevelProgressManager>.Instance.GetLevelStatistics(
            MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.LevelNumber);

        if (Target1Image != null && Target1Text != null)
        {
            // The stats flag marks a target already completed in an earlier run; UpdateTarget then
            // forces the golden sprite.
            UpdateTarget(scoreConfig.Target1.TargetDetails, scoreConfig.Graphics, Target1Image, Target1Text, stats.FirstTarget);
        }
        if (Target2Image != null && Target2Text != null)
        {
            UpdateTarget(scoreConfig.Target2.TargetDetails, scoreConfig.Graphics, Target2Image, Target2Text, stats.SecondTarget);
        }
        if (Target3Image != null && Target3Text != null)
        {
            UpdateTarget(scoreConfig.Target3.TargetDetails, scoreConfig.Graphics, Target3Image, Target3Text, stats.ThirdTarget);
        }
    }

    private void UpdateTarget(BaseTarget details, ScoreConfig.TargetGraphics graphics, Image image, Text text, bool precompleted)
    {
        // A missing target leaves its slot unchanged, and any missing sprite aborts with a logged
        // error.
        if (details == null) return;
        if (graphics.Completed == null || graphics.Golden == null || graphics.Incompletable == null || graphics.Incompleted == null)
        {
            Log.Error(Log.Regards.Design, "Missing sprites in the ScoreConfig.Graphics.");
            return;
        }

        // In order of priority: an earlier completion gives Golden, then completion in this run,
        // then a target that can no longer be completed, and otherwise the incomplete sprite.
        image.sprite = precompleted ? graphics.Golden : (details.Completed ? graphics.Completed :
            details.CantBeCompletedAnymore ? graphics.Incompletable : graphics.Incompleted);

        // (?i) makes the match case-insensitive, so "{Amount}" is also replaced. The braces match
        // literally because they do not form a valid quantifier.
        var replaceVariable = new System.Text.RegularExpressions.Regex("(?i){amount}");
        var replaceCurrent = new System.Text.RegularExpressions.Regex("(?i){current}");

        // Both values round up: an Amount of 2.1 displays 3 and a CurrentValue of 0.5 displays 1.
        // For example, "Save {amount} ({current})" becomes "Save 3 (1)".
        var amount = Mathf.CeilToInt(details.Amount);
        var current = Mathf.CeilToInt(details.CurrentValue);

        var amountString = replaceVariable.Replace(details.TargetHudDescription, amount.ToString());
        text.text = replaceCurrent.Replace(amountString, current.ToString());
    }
}
