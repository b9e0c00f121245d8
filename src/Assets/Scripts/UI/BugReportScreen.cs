/*
 * Collects a reason and a description for a bug report, sends them through EmailSender when Submit
 * is pressed, and returns to the pause menu's main screen on Cancel. The button listeners
 * registered in Start only raise the _success or _reset flag. Update then consumes each flag once
 * and calls ResetMailForm, which clears both fields and either swaps the form for the success text
 * or restores the form.
 */
using PoolPartyPanic.Assets.Scripts.UI.PauseScreenScripts;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace PoolPartyPanic.Assets.Scripts.UI
{
    /// <summary>
    /// BugReportScreen
    /// 
    /// This script has functionality for the bug report functionality.
    /// </summary>
    public class BugReportScreen : MonoBehaviour
    {
        [SerializeField]
        private PauseMenu _pauseMenuPanel;

        [SerializeField]
        private InputField _reasonField;

        [SerializeField]
        private InputField _descriptionField;

        [SerializeField]
        private GameObject _succesText;

        [SerializeField]
        private Button _cancel;

        [SerializeField]
        private Button _submit;

        /// <summary>
        /// Raised by the send callback only when the send was neither cancelled nor failed, and
        /// cleared by Update once the form has switched to the success state.
        /// </summary>
        private bool _success;
        /// <summary>
        /// Raised by Cancel and cleared by Update after the form is restored, so a later visit
        /// shows the input fields again instead of the success text.
        /// </summary>
        private bool _reset;

        private void Start()
        {
            if (_submit != null)
            {
                _submit.onClick.AddListener(() =>
                {
                    // Nothing is sent while either field is unassigned or empty; text made only of
                    // spaces still passes this check.
                    if (_reasonField == null || _descriptionField == null || _reasonField.text.Equals(string.Empty) ||
                        _descriptionField.text.Equals(string.Empty))
                    {
                        return;
                    }

                    EmailSender.Send(_reasonField.text, _descriptionField.text, (sender, args) =>
                    {
                        // When the send was cancelled without an error, args.Error is null, so the
                        // printed message ends with nothing after the colon.
                        var message = args.Cancelled || args.Error != null
                            ? "Email not sent: " + args.Error
                            : "Email successfully sent.";
                        print(message);


                        if (args.Cancelled == false && args.Error == null)
                        {
                            _success = true;
                        }
                    });
                });
            }

            if (_cancel != null)
            {
                _cancel.onClick.AddListener(() =>
                {
                    _reset = true;
                    if (_pauseMenuPanel != null)
                    {
                        _pauseMenuPanel.SwitchScreen((int)PauseMenu.PauseMenuScreen.MainScreen);
                    }
                });
            }
        }

        private void Update()
        {
            if (_success)
            {
                ResetMailForm(true);
                _success = false;
            }

            if (_reset)
            {
                ResetMailForm(false);
                _reset = false;
            }
        }

        /// <summary>
        /// Both fields are always emptied. With true, the submit button and both fields are hidden
        /// and the success text is shown; with false, the reverse happens. All four references are
        /// dereferenced without checks, so each must be assigned.
        /// </summary>
        private void ResetMailForm(bool successNotification)
        {
            _reasonField.text = string.Empty;
            _descriptionField.text = string.Empty;
            _submit.gameObject.SetActive(!successNotification);
            _reasonField.gameObject.SetActive(!successNotification);
            _descriptionField.gameObject.SetActive(!successNotification);
            _succesText.SetActive(successNotification);
        }
    }
}
