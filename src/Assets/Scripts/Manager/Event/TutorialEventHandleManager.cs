/*
 * Shows one-time tutorial dialogs in response to gameplay events. In Start it subscribes handlers
 * to the level-loaded event on SceneManager and to guest and player events on GuestEventManager
 * and PlayerEventManager. Each handler checks its own bool flag, calls ShowTutorialMessage with
 * its dialog, and then sets the flag, so repeats of that event are ignored for as long as this
 * component lives. ShowTutorialMessage pauses the game through GameManager.Paused and activates
 * the dialog's GameObject. OnDestroy removes the same subscriptions, but only from managers that
 * still exist.
 */
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Level;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Player.PlayerActionTools;
using PoolPartyPanic.Assets.Scripts.Player.PlayerAlarmTools;
using PoolPartyPanic.Assets.Scripts.UI.Triggerables;

using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Manager.Event
{
    /// <summary>
    /// Holds one bool flag and one inspector-assigned dialog per tutorial moment; the flags live
    /// only in memory, so a new instance of this component starts with all of them false.
    /// </summary>
    public class TutorialEventHandleManager : MonoBehaviour
    {
        //Level Loaded
        private bool _levelWasLoaded;
        /// <summary>
        /// Each flag in this class starts false and is set to true inside its own handler; the
        /// dialog beside it can be left unassigned to silence that message.
        /// </summary>
        [SerializeField] private TriggerableDialog _levelLoadedEventDialog;

        //Player Used Pickup
        private bool _playerUsedPickup;
        [SerializeField] private TriggerableDialog _playerUsedPickupDialog;

        //Player Uses Interactable
        private bool _playerUsedInteractable;
        [SerializeField] private TriggerableDialog _playerUsedInteractableDialog;

        //Player Uses Alarm Tool
        private bool _playerUsedAlarmTool;
        [SerializeField] private TriggerableDialog _playerUsedAlarmToolDialog;

        //Player Uses Action Tool
        private bool _playerUsedActionTool;
        [SerializeField] private TriggerableDialog _playerUsedActionToolDialog;

        //Player Picks Up Pickup
        private bool _playerPickedUpPickup;
        [SerializeField] private TriggerableDialog _playerPickedUpPickupDialog;

        //Player Leaves Interactable Trigger
        private bool _playerHasLeftInteractableTrigger;
        [SerializeField] private TriggerableDialog _playerLeftInteractableTriggerDialog;

        //Player Leaves Pickupable Trigger
        private bool _playerHasLeftPickupableTrigger;
        [SerializeField] private TriggerableDialog _playerLeftPickupableTriggerDialog;

        //Player Enters Interactable Trigger
        private bool _playerEntersInteracatbleTrigger;
        [SerializeField] private TriggerableDialog _playerEntersInteractableTriggerDialog;

        //Player Enters Pickupable Trigger
        private bool _playerEntersPickupableTrigger;
        [SerializeField] private TriggerableDialog _playerEntersPickupableTriggerDialog;

        //Player Dropped Pickup
        private bool _playerDroppedPickup;
        [SerializeField] private TriggerableDialog _playerDroppedPickupableDialog;

        //Guest Killed By Lightning
        private bool _guestKilledByLightning;
        [SerializeField] private TriggerableDialog _guestKilledByLightningDialog;

        //Guest Hit By Lightning
        private bool _guestHitByLightning;
        [SerializeField] private TriggerableDialog _guestHitByLightningDialog;

        //Guest Has Joined Queue
        private bool _guestJoinedQueue;
        [SerializeField] private TriggerableDialog _guestJoinedQueueDialog;

        //Guest Has Been Lured
        private bool _guestGotLured;
        [SerializeField] private TriggerableDialog _guestLuredDialog;

        //Guest Has Been Slapped
        private bool _guestGotSlapped;
        [SerializeField] private TriggerableDialog _guestSlappedDialog;

        //Guest Has Been Extinghuised
        private bool _guestGotExtinghuised;
        [SerializeField] private TriggerableDialog _guestExtinghuisedDialog;

        //Guest Has Entered Park
        private bool _guestEnteredPark;
        [SerializeField] private TriggerableDialog _guestEnteredParkDialog;

        //Guest Has Closed Parasol
        private bool _guestClosedParasol;
        [SerializeField] private TriggerableDialog _guestClosedParasolDialog;

        //Guest Has Caught Fire
        private bool _guestCaughtFire;
        [SerializeField] private TriggerableDialog _guestCaughtFireDialog;

        //Guest Has Burned To Crisp
        private bool _guestBurnedToCrisp;
        [SerializeField] private TriggerableDialog _guestBurnedDialog;

        private void Start()
        {
            // Start reads Instance on three managers, so they must be reachable when this
            // component starts; a level load raised before Start runs is never seen here.
            SceneManager.Instance.OnLevelLoadedEvent += OnLevelLoadedEvent;

            // Eight guest events are wired here, and each handler ignores its arguments: only the
            // kind of event decides which dialog appears.
            GuestEventManager.Instance.GuestBurnedToCrispEvent += OnGuestBurnedToCrispEvent;
            GuestEventManager.Instance.GuestCaughtFire += OnGuestCaughtFire;
            GuestEventManager.Instance.GuestClosesParasolEvent += OnGuestClosesParasolEvent;
            GuestEventManager.Instance.GuestEntersParkEvent += OnGuestEntersParkEvent;
            GuestEventManager.Instance.GuestGetsExtinguishedEvent += OnGuestGetsExtinguishedEvent;
            GuestEventManager.Instance.GuestGetSlappedEvent += OnGuestGetSlappedEvent;
            GuestEventManager.Instance.GuestGetsLuredEvent += OnGuestGetsLuredEvent;
            GuestEventManager.Instance.GuestJoinedQueueEvent += OnGuestJoinedQueueEvent;

            // Ten player events are wired here; every one of them must be removed again in
            // OnDestroy with the same handler, or the manager keeps a reference to this destroyed
            // component.
            PlayerEventManager.Instance.PlayerDroppedPickupableEvent += OnPlayerDroppedPickupableEvent;
            PlayerEventManager.Instance.PlayerEnteredPickupableTriggerEvent +=
                OnPlayerEnteredPickupableTriggerEvent;
            PlayerEventManager.Instance.PlayerEntersInteractableTriggerEvent +=
                OnPlayerEntersInteractableTriggerEvent;
            PlayerEventManager.Instance.PlayerLeavesPickupableTriggerEvent += OnPlayerLeavesPickupableTriggerEvent;
            PlayerEventManager.Instance.PlayerLeavesInteractableTriggerEvent +=
                OnPlayerLeavesInteractableTriggerEvent;
            PlayerEventManager.Instance.PlayerPickedUpPickupableEvent += OnPlayerPickedUpPickupableEvent;
            PlayerEventManager.Instance.PlayerUsesActionToolEvent += OnPlayerUsesActionToolEvent;
            PlayerEventManager.Instance.PlayerUsesAlarmToolEvent += OnPlayerUsesAlarmToolEvent;
            PlayerEventManager.Instance.PlayerUsesInteractableEvent += OnPlayerUsesInteractableEvent;
            PlayerEventManager.Instance.PlayerStartedUsingPickupableEvent += OnPlayerStartedUsingPickupableEvent;
        }

        /// <summary>
        /// Reacts to the first level load seen by this component; on later loads the flag is
        /// already true, so nothing happens.
        /// </summary>
        private void OnLevelLoadedEvent()
        {
            if (!_levelWasLoaded)
            {
                ShowTutorialMessage(_levelLoadedEventDialog);
                // The flag is set even when the dialog is null, so an unassigned dialog means this
                // message is skipped for good and is not retried on the next level load.
                _levelWasLoaded = true;
            }
        }

        /// <summary>
        /// Starting to use a pickupable has its own flag, separate from picking it up, so a player
        /// who picks up an item and then uses it sees two dialogs.
        /// </summary>
        private void OnPlayerStartedUsingPickupableEvent(Player.Player player, AbstractPickupable pickup)
        {
            if (!_playerUsedPickup)
            {
                ShowTutorialMessage(_playerUsedPickupDialog);
                _playerUsedPickup = true;
            }
        }

        private void OnPlayerUsesInteractableEvent(Player.Player player, AbstractInteractable interactable)
        {
            if (!_playerUsedInteractable)
            {
                ShowTutorialMessage(_playerUsedInteractableDialog);
                _playerUsedInteractable = true;
            }
        }

        private void OnPlayerUsesAlarmToolEvent(Player.Player player, AbstractPlayerAlarmTool alarmTool)
        {
            if (!_playerUsedAlarmTool)
            {
                ShowTutorialMessage(_playerUsedAlarmToolDialog);
                _playerUsedAlarmTool = true;
            }
        }

        private void OnPlayerUsesActionToolEvent(Player.Player player, AbstractPlayerActionTool actionTool)
        {
            if (!_playerUsedActionTool)
            {
                ShowTutorialMessage(_playerUsedActionToolDialog);
                _playerUsedActionTool = true;
            }
        }

        /// <summary>
        /// Example: pick up, drop, and pick up again shows the picked-up dialog and then the
        /// dropped dialog, but nothing on the second pick-up.
        /// </summary>
        private void OnPlayerPickedUpPickupableEvent(Player.Player player, AbstractPickupable pickup)
        {
            if (!_playerPickedUpPickup)
            {
                ShowTutorialMessage(_playerPickedUpPickupDialog);
                _playerPickedUpPickup = true;
            }
        }

        /// <summary>
        /// Leaving a trigger and entering one are tracked apart, so enter, leave, enter shows two
        /// dialogs, the enter one and then the leave one.
        /// </summary>
        private void OnPlayerLeavesInteractableTriggerEvent(Player.Player player, AbstractInteractable interactable)
        {
            if (!_playerHasLeftInteractableTrigger)
            {
                ShowTutorialMessage(_playerLeftInteractableTriggerDialog);
                _playerHasLeftInteractableTrigger = true;
            }
        }

        /// <summary>
        /// Pickupable triggers have their own enter and leave flags, so an interactable trigger
        /// message does not stop a pickupable trigger message from appearing.
        /// </summary>
        private void OnPlayerLeavesPickupableTriggerEvent(Player.Player player, AbstractPickupable pickup)
        {
            if (!_playerHasLeftPickupableTrigger)
            {
                ShowTutorialMessage(_playerLeftPickupableTriggerDialog);
                _playerHasLeftPickupableTrigger = true;
            }
        }

        private void OnPlayerEntersInteractableTriggerEvent(Player.Player player, AbstractInteractable interactable)
        {
            if (!_playerEntersInteracatbleTrigger)
            {
                ShowTutorialMessage(_playerEntersInteractableTriggerDialog);
                _playerEntersInteracatbleTrigger = true;
            }
        }

        private void OnPlayerEnteredPickupableTriggerEvent(Player.Player player, AbstractPickupable pickup)
        {
            if (!_playerEntersPickupableTrigger)
            {
                ShowTutorialMessage(_playerEntersPickupableTriggerDialog);
                _playerEntersPickupableTrigger = true;
            }
        }

        private void OnPlayerDroppedPickupableEvent(Player.Player player, AbstractPickupable pickup)
        {
            if (!_playerDroppedPickup)
            {
                ShowTutorialMessage(_playerDroppedPickupableDialog);
                _playerDroppedPickup = true;
            }
        }

        private void OnGuestKilledByLightningEvent(Guest.Guest guset)
        {
            if (!_guestKilledByLightning)
            {
                ShowTutorialMessage(_guestKilledByLightningDialog);
                _guestKilledByLightning = true;
            }
        }

        /// <summary>
        /// Queue joining and park entering both carry an Entrance but have separate flags, so the
        /// first guest in a queue and the first guest in the park each show a dialog.
        /// </summary>
        private void OnGuestJoinedQueueEvent(Guest.Guest guest, Entrance entrance)
        {
            if (!_guestJoinedQueue)
            {
                ShowTutorialMessage(_guestJoinedQueueDialog);
                _guestJoinedQueue = true;
            }
        }

        private void OnGuestHitByLightningEvent(Guest.Guest guest)
        {
            if (!_guestHitByLightning)
            {
                ShowTutorialMessage(_guestHitByLightningDialog);
                _guestHitByLightning = true;
            }
        }

        private void OnGuestGetsLuredEvent(Guest.Guest guest, Player.Player player)
        {
            if (!_guestGotLured)
            {
                ShowTutorialMessage(_guestLuredDialog);
                _guestGotLured = true;
            }
        }

        private void OnGuestGetSlappedEvent(Guest.Guest guest, Player.Player player)
        {
            if (!_guestGotSlapped)
            {
                ShowTutorialMessage(_guestSlappedDialog);
                _guestGotSlapped = true;
            }
        }

        private void OnGuestGetsExtinguishedEvent(Guest.Guest guest)
        {
            if (!_guestGotExtinghuised)
            {
                ShowTutorialMessage(_guestExtinghuisedDialog);
                _guestGotExtinghuised = true;
            }
        }

        private void OnGuestEntersParkEvent(Guest.Guest guest, Entrance entrance)
        {
            if (!_guestEnteredPark)
            {
                ShowTutorialMessage(_guestEnteredParkDialog);
                _guestEnteredPark = true;
            }
        }

        private void OnGuestClosesParasolEvent(Guest.Guest guest, Parasol parasol)
        {
            if (!_guestClosedParasol)
            {
                ShowTutorialMessage(_guestClosedParasolDialog);
                _guestClosedParasol = true;
            }
        }

        /// <summary>
        /// Catching fire and burning to a crisp are two different flags, so one guest can set off
        /// both dialogs one after the other.
        /// </summary>
        private void OnGuestCaughtFire(Guest.Guest guest)
        {
            if (!_guestCaughtFire)
            {
                ShowTutorialMessage(_guestCaughtFireDialog);
                _guestCaughtFire = true;
            }
        }

        private void OnGuestBurnedToCrispEvent(Guest.Guest guest)
        {
            if (!_guestBurnedToCrisp)
            {
                ShowTutorialMessage(_guestBurnedDialog);
                _guestBurnedToCrisp = true;
            }
        }

        /// <summary>
        /// Takes Component rather than the dialog type, so any component's GameObject can be shown
        /// this way; the method is static because it uses no instance state.
        /// </summary>
        private static void ShowTutorialMessage(Component dialog)
        {
            // Unity's equality operator makes this test also reject a dialog whose object has been
            // destroyed, and in that case the game is not paused.
            if (dialog != null)
            {
                // Pausing comes first: GameManager.Paused sets Time.timeScale to 0 and raises its
                // pause event before the dialog appears; nothing in this class unpauses again.
                GameManager.Instance.Paused = true;
                dialog.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Managers can be torn down before this component at scene unload, so each group of
        /// removals is guarded on its own.
        /// </summary>
        private void OnDestroy()
        {
            // Checking SingletonIsNull avoids reading Instance on a manager that is already gone;
            // the other managers are still cleaned up.
            if (!SceneManager.SingletonIsNull())
            {
                SceneManager.Instance.OnLevelLoadedEvent -= OnLevelLoadedEvent;
            }

            if (!GuestEventManager.SingletonIsNull())
            {
                GuestEventManager.Instance.GuestBurnedToCrispEvent -= OnGuestBurnedToCrispEvent;
                GuestEventManager.Instance.GuestCaughtFire -= OnGuestCaughtFire;
                GuestEventManager.Instance.GuestClosesParasolEvent -= OnGuestClosesParasolEvent;
                GuestEventManager.Instance.GuestEntersParkEvent -= OnGuestEntersParkEvent;
                GuestEventManager.Instance.GuestGetsExtinguishedEvent -= OnGuestGetsExtinguishedEvent;
                GuestEventManager.Instance.GuestGetSlappedEvent -= OnGuestGetSlappedEvent;
                GuestEventManager.Instance.GuestGetsLuredEvent -= OnGuestGetsLuredEvent;
                GuestEventManager.Instance.GuestJoinedQueueEvent -= OnGuestJoinedQueueEvent;
            }

            // Must mirror the player subscriptions in Start one for one; adding a handler there
            // without removing it here leaves a dangling subscription.
            if (!PlayerEventManager.SingletonIsNull())
            {
                PlayerEventManager.Instance.PlayerDroppedPickupableEvent -= OnPlayerDroppedPickupableEvent;
                PlayerEventManager.Instance.PlayerEnteredPickupableTriggerEvent -=
                    OnPlayerEnteredPickupableTriggerEvent;
                PlayerEventManager.Instance.PlayerEntersInteractableTriggerEvent -=
                    OnPlayerEntersInteractableTriggerEvent;
                PlayerEventManager.Instance.PlayerLeavesPickupableTriggerEvent -=
                    OnPlayerLeavesPickupableTriggerEvent;
                PlayerEventManager.Instance.PlayerLeavesInteractableTriggerEvent -=
                    OnPlayerLeavesInteractableTriggerEvent;
                PlayerEventManager.Instance.PlayerPickedUpPickupableEvent -= OnPlayerPickedUpPickupableEvent;
                PlayerEventManager.Instance.PlayerUsesActionToolEvent -= OnPlayerUsesActionToolEvent;
                PlayerEventManager.Instance.PlayerUsesAlarmToolEvent -= OnPlayerUsesAlarmToolEvent;
                PlayerEventManager.Instance.PlayerUsesInteractableEvent -= OnPlayerUsesInteractableEvent;
                PlayerEventManager.Instance.PlayerStartedUsingPickupableEvent -= OnPlayerStartedUsingPickupableEvent;
            }
        }
    }
}
