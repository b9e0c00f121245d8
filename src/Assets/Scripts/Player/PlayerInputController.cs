/*
 * Forwards player input to a control strategy chosen from the GameManager's current scheme, and
 * replaces the strategy whenever the controls-changed event fires. Input is ignored until the
 * CountdownTimer on the main camera raises its start event, and also while the game is paused. The
 * owner must call Update each frame and call Destroy to remove both event handlers.
 */
using PoolPartyPanic.Assets.Scripts.Interfaces;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Player.Controls;
using PoolPartyPanic.Assets.Scripts.UI.Hud;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player
{
    public class PlayerInputController : IDestroyable
    {        
        private readonly Player _player;
        private readonly CountdownTimer _countdownTimer;
        public IControlStrategy ControlStrategy { get; private set; }

        /// <summary>
        /// Stays false until the countdown's start event fires; because it is public, other code
        /// can also switch input off or on.
        /// </summary>
        public bool CheckInput;

        public PlayerInputController(Player player)
        {
            _player = player;
            
            SetPlayerControlScheme(MonoSingleton<GameManager>.Instance.CurrentControlSchemeInfo.ControlScheme);
            MonoSingleton<GameManager>.Instance.PlayerControlsChangedEvent += OnPlayerControlsChangedEvent;
            // Needs Camera.main to exist and carry a CountdownTimer when the player is
            // constructed.
            _countdownTimer = Camera.main.GetComponent<CountdownTimer>();
            _countdownTimer.StartEvent += OnStartEvent;
        }

        private void OnStartEvent()
        {
            CheckInput = true;
        }
        
        private void OnPlayerControlsChangedEvent(Controls.ControlScheme controlScheme)
        {
            SetPlayerControlScheme(controlScheme);
        }

        private void SetPlayerControlScheme(Controls.ControlScheme controlScheme)
        {
            // Only MouseOnly gets its own scheme; every other value falls back to keyboard
            // controls. A new strategy object is created on each change.
            switch (controlScheme)
            {
                case Controls.ControlScheme.MouseOnly:
                    ControlStrategy = new MouseOnlyControlScheme();
                    break;
                default:
                    ControlStrategy = new KeyboardControlScheme();
                    break;
            }
        }

        public void Update()
        {
            // The paused check comes first, so pausing blocks input even after the countdown has
            // started.
            if (MonoSingleton<GameManager>.Instance.Paused)
            {
                return;
            }
            if (!CheckInput)
            {
                return;
            }
            ControlStrategy.CheckForInput(_player);
        }

        public void Destroy()
        {
            // The GameManager may already be gone at teardown, so it is checked before
            // unsubscribing.
            if (!MonoSingleton<GameManager>.SingletonIsNull())
            {
                MonoSingleton<GameManager>.Instance.PlayerControlsChangedEvent -= OnPlayerControlsChangedEvent;
            }
            if (_countdownTimer != null)
            {
                _countdownTimer.StartEvent -= OnStartEvent;
            }
        }
    }
}
