/*
 * Builds on-screen key prompts for picking up, using or dropping a held item, and interacting, and
 * writes them into one Text every LateUpdate. Two independent messages are kept: one for pickup or
 * held-item actions and one for interaction. Each is guarded by flags so its string is rebuilt
 * only when the player's interaction state changes, not every frame. ShowMessage joins both
 * strings into the text field. Start points the canvas at the main camera and subscribes to
 * GameManager's pause event, which hides the text while paused. OnDestroy removes that
 * subscription.
 */
using System;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace PoolPartyPanic.Assets.Scripts.UI
{
    /// <summary>
    /// Guarantees that the Canvas fetched in Start exists.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    internal class ActionIndicator : MonoBehaviour
    {
        /// <summary>
        /// Text that receives the combined prompt.
        /// </summary>
        [SerializeField] private Text _textField;
        /// <summary>
        /// Set while the pickup prompt is shown; never true together with _hasPickupActionMessage.
        /// </summary>
        private bool _hasPickupMessage;
        /// <summary>
        /// Set while the use/drop prompt for a held item is shown.
        /// </summary>
        private bool _hasPickupActionMessage;
        private bool _hasInteractionMessage;
        /// <summary>
        /// Pickup-related prompt; null until first set, which concatenation treats as empty.
        /// </summary>
        private string _actionMessage;
        private string _interactionMessage;

        private void Start()
        {
            if (_textField != null)
            {
                _textField.text = String.Empty;
            }

            var canvas = GetComponent<Canvas>();
            // Camera.main is looked up once here, so the canvas keeps this camera.
            canvas.worldCamera = Camera.main;
            
            // Requires the GameManager singleton to exist when Start runs.
            MonoSingleton<GameManager>.Instance.PauseStateChangedEvent += OnPauseStateChanged;
        }

        private void OnDestroy()
        {
            if (!MonoSingleton<GameManager>.SingletonIsNull())
            {
                MonoSingleton<GameManager>.Instance.PauseStateChangedEvent -= OnPauseStateChanged;
            }
        }

        private void OnPauseStateChanged(bool isPaused)
        {
            // Shows the text again when the game resumes.
            _textField.gameObject.SetActive(!isPaused);
            
            Log.Info(Log.Regards.Development, "{0} the action indicator", isPaused ? "disabled" : "eneabled");
        }

        private void LateUpdate()
        {
            // Both checks update their strings first, so the single ShowMessage call writes this
            // frame's state.
            CheckPickupableAction();
            CheckinteractableAction();

            ShowMessage();
        }

        /// <summary>
        /// State machine driven by the player's interactions. For example, an item in reach but not
        /// held shows the pickup prompt. Picking it up makes IsHoldingPickUp true, which switches
        /// to the use/drop prompt. Once PickupablePickUp is null, both flags and the message clear.
        /// While a flag stays set and nothing changes, the string is left as it is.
        /// </summary>
        private void CheckPickupableAction()
        {
            var player = GameManager.Instance.Player;
            var interactions = player.Interactions;
            if (!_hasPickupMessage && interactions.PickupablePickUp != null && !interactions.IsHoldingPickUp())
            {
                _hasPickupMessage = true;
                _hasPickupActionMessage = false;
                
                // The key name is read only when the prompt first appears, so a binding changed
                // while the prompt is up is not shown until the state changes.
                _actionMessage = String.Format("Press [{0}] to pickup", GameManager.Instance.Player.InputController.ControlStrategy.GetKeys().Pickup);
            }
            else if (!_hasPickupActionMessage && interactions.IsHoldingPickUp())
            {
                _hasPickupActionMessage = true;
                _hasPickupMessage = false;
                
                _actionMessage = String.Format("Press [{0}] to use \n Press [{1}] to drop", GameManager.Instance.Player.InputController.ControlStrategy.GetKeys().Action, GameManager.Instance.Player.InputController.ControlStrategy.GetKeys().Pickup);
            }
            else if (_hasPickupMessage || _hasPickupActionMessage)
            {
                // Clearing both flags here lets the next nearby item rebuild its prompt from
                // scratch.
                if (interactions.PickupablePickUp == null)
                {
                    _hasPickupMessage = _hasPickupActionMessage = false;
                    _actionMessage = String.Empty;
                }
            }
        }
        
        /// <summary>
        /// Same flag pattern for the interaction prompt: it is built once when an interactable that
        /// can interact appears, and cleared when it is gone or can no longer interact.
        /// </summary>
        private void CheckinteractableAction()
       {
            var player = GameManager.Instance.Player;
            var interaction = player.Interactions.Interactable;
            if (!_hasInteractionMessage && interaction != null && interaction.CanInteract())
            {
                _hasInteractionMessage = true;
                
                _interactionMessage = String.Format("Press [{0}] to interact", GameManager.Instance.Player.InputController.ControlStrategy.GetKeys().Interact);
            }
            else if (_hasInteractionMessage)
            {
                // Uses the interactable's conversion to bool, so a missing interactable clears the
                // prompt as well as one that refuses interaction.
                if (!interaction || !interaction.CanInteract())
                {
                    _hasInteractionMessage = false;
                    _interactionMessage = String.Empty;
                }
            }
        }

        private void ShowMessage()
        {
            if (_textField != null)
            {
                // The " \n" separator always puts the interaction prompt on the second line, even
                // when the action message is empty.
                _textField.text = _actionMessage + " \n" + _interactionMessage;
            }
        }
    }
}
