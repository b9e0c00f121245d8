/*
 * Lets the player step through GameManager's list of control schemes with left and right buttons,
 * wrapping at both ends, and shows the selected scheme's name and explanation. The chosen index
 * lives only in GameManager; this panel reads it back after each change and sets it to the first
 * scheme when the SettingsPanel raises its reset event.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.UI.Settings;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

public class ControlSettingsPanel : MonoBehaviour
{
    [SerializeField]
    private SettingsPanel _settingsPanel;

    [SerializeField]
    private Text _selectControlSchemeText;
    [SerializeField]
    private Text _controlSchemeInfoText;
    [SerializeField]
    private Button _toggleLeftButton;
    [SerializeField]
    private Button _toggleRightButton;

    // Use this for initialization
    void Start()
    {
        // Each serialized reference is optional; a missing one is skipped here and in
        // UpdateSelectedControlScheme.
        if (_toggleLeftButton)
        {
            _toggleLeftButton.onClick.AddListener(OnToggleLeftButtonClicked);
        }
        if (_toggleRightButton)
        {
            _toggleRightButton.onClick.AddListener(OnToggleRightButtonClicked);
        }
        if (_selectControlSchemeText)
        {
            _selectControlSchemeText.text = MonoSingleton<GameManager>.Instance.CurrentControlSchemeInfo.ControlSchemeName;
        }
        if (_controlSchemeInfoText)
        {
            _controlSchemeInfoText.text = MonoSingleton<GameManager>.Instance.CurrentControlSchemeInfo.ControlSchemeExplanation;
        }
        if (_settingsPanel)
        {
            _settingsPanel.SettingsResetToDefaultEvent += OnSettingsResetToDefaultEvent;
        }
    }

    void OnDestroy()
    {
        if (_settingsPanel)
        {
            _settingsPanel.SettingsResetToDefaultEvent -= OnSettingsResetToDefaultEvent;
        }
    }

    /// <summary>
    /// Left from index 0 wraps to the last scheme: with three schemes, 0 goes to 2; otherwise the
    /// index drops by one.
    /// </summary>
    private void OnToggleLeftButtonClicked()
    {
        if (MonoSingleton<GameManager>.Instance.CurrentControlSchemeInfoIndex - 1 >= 0)
        {
            MonoSingleton<GameManager>.Instance.CurrentControlSchemeInfoIndex--;
        }
        else
        {
            MonoSingleton<GameManager>.Instance.CurrentControlSchemeInfoIndex = MonoSingleton<GameManager>.Instance.ControlSchemes.Count - 1;
        }
        UpdateSelectedControlScheme();
    }

    /// <summary>
    /// Right from the last scheme wraps to 0: with three schemes, 2 goes to 0.
    /// </summary>
    private void OnToggleRightButtonClicked()
    {
        if (MonoSingleton<GameManager>.Instance.CurrentControlSchemeInfoIndex + 1 < MonoSingleton<GameManager>.Instance.ControlSchemes.Count)
        {
            MonoSingleton<GameManager>.Instance.CurrentControlSchemeInfoIndex++;
        }
        else
        {
            MonoSingleton<GameManager>.Instance.CurrentControlSchemeInfoIndex = 0;
        }
        UpdateSelectedControlScheme();
    }

    /// <summary>
    /// Reads CurrentControlSchemeInfo, so it must run after every index change for the texts to
    /// match.
    /// </summary>
    private void UpdateSelectedControlScheme()
    {
        if (_selectControlSchemeText)
        {
            _selectControlSchemeText.text = MonoSingleton<GameManager>.Instance.CurrentControlSchemeInfo.ControlSchemeName;
        }
        if (_controlSchemeInfoText)
        {
            _controlSchemeInfoText.text = MonoSingleton<GameManager>.Instance.CurrentControlSchemeInfo.ControlSchemeExplanation;
        }
    }

    /// <summary>
    /// The first scheme in GameManager's list is treated as the default.
    /// </summary>
    void OnSettingsResetToDefaultEvent()
    {
        MonoSingleton<GameManager>.Instance.CurrentControlSchemeInfoIndex = 0;
        UpdateSelectedControlScheme();
    }
}
