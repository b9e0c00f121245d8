/*
 * Broadcasts player gameplay happenings to listeners. These cover loading into the level, entering
 * and leaving pickup and interactable triggers, picking up, dropping and using items, using tools
 * and alarm cooldowns ending. They also cover slapping or luring groups of guests, entering and
 * leaving a pool, and moving. Each region declares a delegate type, an event of that type and a
 * Fire method that invokes the event only when at least one handler is attached. The component
 * keeps no other state, so the event signatures are the only link between firing code and
 * listening code.
 */
using UnityEngine;
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Utils;
using PoolPartyPanic.Assets.Scripts.Player.PlayerActionTools;
using PoolPartyPanic.Assets.Scripts.Player.PlayerAlarmTools;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Guest;

namespace PoolPartyPanic.Assets.Scripts.Manager.Event
{
    /// <summary>
    /// The class derives from MonoSingleton&lt;PlayerEventManager&gt;. All of its Fire methods call
    /// handlers synchronously, so listeners run before the firing code continues.
    /// </summary>
    public class PlayerEventManager : MonoSingleton<PlayerEventManager>
    {
        #region PlayerLoadedEvent
        /// <summary>
        /// The delegate type is named PlayerLoadedInLevel while the event is PlayerLoadedEvent.
        /// Subscribers refer to the event name, and handlers only need to match this signature.
        /// </summary>
        public delegate void PlayerLoadedInLevel(Player.Player player);
        public event PlayerLoadedInLevel PlayerLoadedEvent;

        /// <summary>
        /// If nothing has subscribed yet when this fires, the notification is lost. No stored value
        /// lets a late subscriber learn which player loaded.
        /// </summary>
        public void FirePlayerLoadedEvent(Player.Player player)
        {
            if (PlayerLoadedEvent != null) PlayerLoadedEvent(player);
        }
        #endregion

        #region PlayerEnteredPickupableTriggerEvent
        public delegate void PlayerEnteredPickupableTriggerEventHandler(Player.Player player, AbstractPickupable pickup);
        public event PlayerEnteredPickupableTriggerEventHandler PlayerEnteredPickupableTriggerEvent;

        /// <summary>
        /// The method is named FirePlayerEnteredPickupTriggerEvent, but it raises
        /// PlayerEnteredPickupableTriggerEvent. Searches for the callers need the shorter name.
        /// </summary>
        public void FirePlayerEnteredPickupTriggerEvent(Player.Player player, AbstractPickupable pickup)
        {
            if (PlayerEnteredPickupableTriggerEvent != null) PlayerEnteredPickupableTriggerEvent(player, pickup);
        }
        #endregion

        #region PlayerLeavesPickupableTriggerEvent
        public delegate void PlayerLeavesPickupableTriggerEventHandler(Player.Player player, AbstractPickupable pickup);
        public event PlayerLeavesPickupableTriggerEventHandler PlayerLeavesPickupableTriggerEvent;

        /// <summary>
        /// This is the leave counterpart of the enter event above. Both pass the same kind of
        /// arguments, so a listener can track which pickups a player is currently inside.
        /// </summary>
        public void FirePlayerLeavesPickupableTriggerEvent(Player.Player player, AbstractPickupable pickup)
        {
            if (PlayerLeavesPickupableTriggerEvent != null) PlayerLeavesPickupableTriggerEvent(player, pickup);
        }
        #endregion

        #region PlayerPickedUpPickupableEvent
        public delegate void PlayerPickedUpPickupableEventHandler(Player.Player player, AbstractPickupable pickup);
        public event PlayerPickedUpPickupableEventHandler PlayerPickedUpPickupableEvent;

        /// <summary>
        /// Handlers run in subscription order, and one that throws prevents the later handlers from
        /// seeing the pickup.
        /// </summary>
        public void FirePlayerPickedUpPickupableEvent(Player.Player player, AbstractPickupable pickup)
        {
            if (PlayerPickedUpPickupableEvent != null) PlayerPickedUpPickupableEvent(player, pickup);
        }
        #endregion

        #region PlayerDroppedPickupableEvent
        public delegate void PlayerDroppedPickupableEventHandler(Player.Player player, AbstractPickupable pickup);
        public event PlayerDroppedPickupableEventHandler PlayerDroppedPickupableEvent;

        /// <summary>
        /// The dropped pickup reaches every handler by reference, so a change one handler makes to
        /// it is visible to those that run after it.
        /// </summary>
        public void FirePlayerDroppedPickupableEvent(Player.Player player, AbstractPickupable pickup)
        {
            if (PlayerDroppedPickupableEvent != null) PlayerDroppedPickupableEvent(player, pickup);
        }
        #endregion

        #region PlayerStartedUsingPickupableEvent
        public delegate void PlayerStartedUsingPickupableEventHandler(Player.Player player, AbstractPickupable pickup);
        public event PlayerStartedUsingPickupableEventHandler PlayerStartedUsingPickupableEvent;

        /// <summary>
        /// This event and PlayerStoppedUsingPickupableEvent are raised independently. Neither
        /// method checks that the other was called.
        /// </summary>
        public void FirePlayerStartedUsingPickupableEvent(Player.Player player, AbstractPickupable pickup)
        {
            if (PlayerStartedUsingPickupableEvent != null) PlayerStartedUsingPickupableEvent(player, pickup);
        }
        #endregion

        #region PlayerStoppedUsingPickupableEvent
        public delegate void PlayerStoppedUsingPickupableEventHandler(Player.Player player, AbstractPickupable pickup);
        public event PlayerStoppedUsingPickupableEventHandler PlayerStoppedUsingPickupableEvent;

        public void FirePlayerStoppedUsingPickupableEvent(Player.Player player, AbstractPickupable pickup)
        {
            if (PlayerStoppedUsingPickupableEvent != null) PlayerStoppedUsingPickupableEvent(player, pickup);
        }
        #endregion

        #region PlayerUsesActionToolEvent
        public delegate void PlayerUsesActionToolEventHandler(Player.Player player, AbstractPlayerActionTool actionTool);
        public event PlayerUsesActionToolEventHandler PlayerUsesActionToolEvent;

        /// <summary>
        /// The tool is handed over as AbstractPlayerActionTool. A handler that needs a specific
        /// tool must test and cast it itself.
        /// </summary>
        public void FirePlayerUsesActionToolEvent(Player.Player player, AbstractPlayerActionTool actionTool)
        {
            if (PlayerUsesActionToolEvent != null) PlayerUsesActionToolEvent(player, actionTool);
        }
        #endregion

        #region PlayerUsesAlarmToolEvent
        public delegate void PlayerUsesAlarmToolEventHandler(Player.Player player, AbstractPlayerAlarmTool alarmTool);
        public event PlayerUsesAlarmToolEventHandler PlayerUsesAlarmToolEvent;

        /// <summary>
        /// This is raised when a player uses an alarm tool. The end of that tool's cooldown is
        /// reported separately through AlarmToolOffCooldownEvent.
        /// </summary>
        public void FirePlayerUsesAlarmToolEvent(Player.Player player, AbstractPlayerAlarmTool alarmTool)
        {
            if (PlayerUsesAlarmToolEvent != null) PlayerUsesAlarmToolEvent(player, alarmTool);
        }
        #endregion

        #region AlarmToolOffCooldownEvent
        /// <summary>
        /// The parameter order here is reversed: the alarm tool comes first and the player second.
        /// Handlers must declare their parameters in this order to match.
        /// </summary>
        public delegate void AlarmToolOffCooldownEventHandler(AbstractPlayerAlarmTool alarmTool, Player.Player player);
        public event AlarmToolOffCooldownEventHandler AlarmToolOffCooldownEvent;

        /// <summary>
        /// The arguments are forwarded in the same tool-then-player order in which they arrive.
        /// </summary>
        public void FireAlarmToolOffCooldownEvent(AbstractPlayerAlarmTool alarmtool, Player.Player player)
        {
            if (AlarmToolOffCooldownEvent != null) AlarmToolOffCooldownEvent(alarmtool, player);
        }
        #endregion

        #region PlayerEntersInteractableTriggerEvent
        public delegate void PlayerEntersInteractableTriggerEventHandler(Player.Player player, AbstractInteractable interactable);
        public event PlayerEntersInteractableTriggerEventHandler PlayerEntersInteractableTriggerEvent;

        /// <summary>
        /// Handlers receive the interactable whose trigger the player entered. With no subscribers
        /// the call returns without effect.
        /// </summary>
        public void FirePlayerEntersInteractableTriggerEvent(Player.Player player, AbstractInteractable interactable)
        {
            if (PlayerEntersInteractableTriggerEvent != null) PlayerEntersInteractableTriggerEvent(player, interactable);
        }
        #endregion

        #region PlayerUsesInteractableEvent
        /// <summary>
        /// The delegate type is spelled PlayerUsesInteracableEventHandler, while the event is
        /// spelled PlayerUsesInteractableEvent. Code naming the handler type must use the first
        /// spelling.
        /// </summary>
        public delegate void PlayerUsesInteracableEventHandler(Player.Player player, AbstractInteractable interactable);
        public event PlayerUsesInteracableEventHandler PlayerUsesInteractableEvent;

        public void FirePlayerUsesInteractableEvent(Player.Player player, AbstractInteractable interactable)
        {
            if (PlayerUsesInteractableEvent != null) PlayerUsesInteractableEvent(player, interactable);
        }
        #endregion

        #region PlayerLeavesInteractableTriggerEvent
        public delegate void PlayerLeavesInteractableTriggerEventHandler(Player.Player player, AbstractInteractable interactable);
        public event PlayerLeavesInteractableTriggerEventHandler PlayerLeavesInteractableTriggerEvent;

        /// <summary>
        /// This pairs with the enter event above. The two share a signature, so a single method can
        /// handle both.
        /// </summary>
        public void FirePlayerLeavesInteractableTriggerEvent(Player.Player player, AbstractInteractable interactable)
        {
            if (PlayerLeavesInteractableTriggerEvent != null) PlayerLeavesInteractableTriggerEvent(player, interactable);
        }
        #endregion

        #region PlayerSlappedMultipleGuestsEvent
        /// <summary>
        /// The guest list is a reference type, so every handler gets the same List instance as the
        /// caller. Adding or removing guests in one handler changes what later handlers and the
        /// caller see.
        /// </summary>
        public delegate void PlayerSlappedMultipleGuestsEventHandler(Player.Player player, List<Guest.Guest> guests);
        public event PlayerSlappedMultipleGuestsEventHandler PlayerSlappedMultipleGuestsEvent;

        /// <summary>
        /// No copy is made and the list is not checked. An empty or null list reaches the handlers
        /// as given.
        /// </summary>
        public void FirePlayerSlappedMultipleGuestsEvent(Player.Player player, List<Guest.Guest> guests)
        {
            if (PlayerSlappedMultipleGuestsEvent != null) PlayerSlappedMultipleGuestsEvent(player, guests);
        }
        #endregion

        #region PlayerLuredMultipleGuestsEvent
        public delegate void PlayerLuredMultipleGuestsEventHandler(Player.Player player, List<Guest.Guest> guests);
        public event PlayerLuredMultipleGuestsEventHandler PlayerLuredMultipleGuestsEvent;

        /// <summary>
        /// As with the slap event, handlers share one list object. Whichever handler runs first can
        /// alter it for the rest.
        /// </summary>
        public void FirePlayerLuredMultipleGuestsEvent(Player.Player player, List<Guest.Guest> guests)
        {
            if (PlayerLuredMultipleGuestsEvent != null) PlayerLuredMultipleGuestsEvent(player, guests);
        }
        #endregion

        #region PlayerEnteredPoolEvent
        public delegate void PlayerEnteredPoolEventHandler(Player.Player player, Pool pool);
        public event PlayerEnteredPoolEventHandler PlayerEnteredPoolEvent;

        /// <summary>
        /// The Pool passed in reaches each handler unchanged, and a matching exit event is raised
        /// through FirePlayerExitedPoolEvent.
        /// </summary>
        public void FirePlayerEnteredPoolEvent(Player.Player player, Pool pool)
        {
            if (PlayerEnteredPoolEvent != null) PlayerEnteredPoolEvent(player, pool);
        }
        #endregion

        #region PlayerExitedPoolEvent
        public delegate void PlayerExitedPoolEventHandler(Player.Player player, Pool pool);
        public event PlayerExitedPoolEventHandler PlayerExitedPoolEvent;

        /// <summary>
        /// Nothing here checks that the player had entered this pool before the exit is reported.
        /// </summary>
        public void FirePlayerExitedPoolEvent(Player.Player player, Pool pool)
        {
            if (PlayerExitedPoolEvent != null) PlayerExitedPoolEvent(player, pool);
        }
        #endregion

        #region PlayerMovedEvent
        public delegate void PlayerMovedEventHandler(Player.Player player);
        public event PlayerMovedEventHandler PlayerMovedEvent;

        /// <summary>
        /// Every subscribed handler runs inside each call, so the cost of the handlers adds to
        /// whatever code fires the movement.
        /// </summary>
        public void FirePlayerMovedEvent(Player.Player player)
        {
            if (PlayerMovedEvent != null) PlayerMovedEvent(player);
        }

        #endregion
    }
}
