/*
 * Relays moments in the player's animations to any listeners. Each region pairs a delegate type, a
 * public event and a Fire method that invokes that event. Callers raise an event by calling the
 * matching Fire method on this component, and listeners attach with += and detach with -=. The
 * component holds no state beyond the event delegates themselves. Most events come as
 * Started/Stopped pairs for pickups, interactables, action tools and alarm tools. Nothing here
 * makes a Stopped event follow its Started event, so that order rests on the callers.
 */
using UnityEngine;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Utils;
using PoolPartyPanic.Assets.Scripts.Player.PlayerActionTools;
using PoolPartyPanic.Assets.Scripts.Player.PlayerAlarmTools;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;

namespace PoolPartyPanic.Assets.Scripts.Manager.Event
{
    /// <summary>
    /// The class derives from MonoSingleton&lt;PlayerAnimationEventManager&gt;. Every Fire method
    /// returns void, so a caller cannot tell whether anyone was listening.
    /// </summary>
    public class PlayerAnimationEventManager : MonoSingleton<PlayerAnimationEventManager>
    {
        #region PlayerStartedPickingUpPickupEvent
        /// <summary>
        /// Handlers receive the player and the pickup exactly as they were passed to the Fire
        /// method. Neither argument is checked here, so a null pickup reaches subscribers as null.
        /// </summary>
        public delegate void PlayerStartedPickingUpPickupEventHandler(Player.Player player, AbstractPickupable pickup);
        public event PlayerStartedPickingUpPickupEventHandler PlayerStartedPickingUpPickupEvent;

        /// <summary>
        /// The null test skips the call when nothing is subscribed, so firing with no listeners
        /// does nothing instead of throwing a NullReferenceException. With several handlers
        /// attached, the multicast delegate runs them synchronously in the order they subscribed.
        /// An exception from one handler stops the rest and propagates back into the caller of this
        /// method.
        /// </summary>
        public void FirePlayerStartedPickingUpPickupEvent(Player.Player player, AbstractPickupable pickup)
        {
            if (PlayerStartedPickingUpPickupEvent != null) PlayerStartedPickingUpPickupEvent(player, pickup);
        }
        #endregion

        #region PlayerStoppedPickingUpPickupEvent
        public delegate void PlayerStoppedPickingUpPickupEventHandler(Player.Player player, AbstractPickupable pickup);
        public event PlayerStoppedPickingUpPickupEventHandler PlayerStoppedPickingUpPickupEvent;

        /// <summary>
        /// This follows the same pattern as the Started event above. A listener that wants to match
        /// the two can compare the player and pickup references it receives from each.
        /// </summary>
        public void FirePlayerStoppedPickingUpPickupEvent(Player.Player player, AbstractPickupable pickup)
        {
            if (PlayerStoppedPickingUpPickupEvent != null) PlayerStoppedPickingUpPickupEvent(player, pickup);
        }
        #endregion

        #region PlayerStartedDroppingPickupEvent
        public delegate void PlayerStartedDroppingPickupEventHandler(Player.Player player, AbstractPickupable pickup);
        public event PlayerStartedDroppingPickupEventHandler PlayerStartedDroppingPickupEvent;

        public void FirePlayerStartedDroppingPickupEvent(Player.Player player, AbstractPickupable pickup)
        {
            // Every handler runs inside this call. Whatever the handlers do, such as changing the
            // pickup's state, has already happened by the time this method returns to its caller.
            if (PlayerStartedDroppingPickupEvent != null) PlayerStartedDroppingPickupEvent(player, pickup);
        }
        #endregion

        #region PlayerStoppedDroppingPickupEvent
        public delegate void PlayerStoppedDroppingPickupEventHandler(Player.Player player, AbstractPickupable pickup);
        public event PlayerStoppedDroppingPickupEventHandler PlayerStoppedDroppingPickupEvent;

        public void FirePlayerStoppedDroppingPickupEvent(Player.Player player, AbstractPickupable pickup)
        {
            if (PlayerStoppedDroppingPickupEvent != null) PlayerStoppedDroppingPickupEvent(player, pickup);
        }
        #endregion

        #region PlayerStartedUsingPickupEvent
        public delegate void PlayerStartedUsingPickupEventHandler(Player.Player player, AbstractPickupable pickup);
        public event PlayerStartedUsingPickupEventHandler PlayerStartedUsingPickupEvent;

        /// <summary>
        /// The event is raised only through this method. Code outside the class can subscribe to it
        /// but cannot invoke it directly, because C# restricts invoking an event to its declaring
        /// class.
        /// </summary>
        public void FirePlayerStartedUsingPickupEvent(Player.Player player, AbstractPickupable pickup)
        {
            if (PlayerStartedUsingPickupEvent != null) PlayerStartedUsingPickupEvent(player, pickup);
        }
        #endregion

        #region PlayerStoppedUsingPickupEvent
        public delegate void PlayerStoppedUsingPickupEventHandler(Player.Player player, AbstractPickupable pickup);
        public event PlayerStoppedUsingPickupEventHandler PlayerStoppedUsingPickupEvent;

        public void FirePlayerStoppedUsingPickupEvent(Player.Player player, AbstractPickupable pickup)
        {
            if (PlayerStoppedUsingPickupEvent != null) PlayerStoppedUsingPickupEvent(player, pickup);
        }
        #endregion

        #region PlayerStartedUsingInteractableEvent
        /// <summary>
        /// Interactable events carry an AbstractInteractable rather than a pickup. Handlers written
        /// for the pickup events therefore cannot be attached here, even though the shapes look
        /// alike.
        /// </summary>
        public delegate void PlayerStartedUsingInteractableEventHandler(Player.Player player, AbstractInteractable interactable);
        public event PlayerStartedUsingInteractableEventHandler PlayerStartedUsingInteractableEvent;

        /// <summary>
        /// With no subscribers this is a no-op; otherwise each handler gets the same player and
        /// interactable references.
        /// </summary>
        public void FirePlayerStartedUsingInteractableEvent(Player.Player player, AbstractInteractable interactable)
        {
            if (PlayerStartedUsingInteractableEvent != null) PlayerStartedUsingInteractableEvent(player, interactable);
        }
        #endregion

        #region PlayerStoppedUsingInteractableEvent
        public delegate void PlayerStoppedUsingInteractableEventHandler(Player.Player player, AbstractInteractable interactable);
        public event PlayerStoppedUsingInteractableEventHandler PlayerStoppedUsingInteractableEvent;

        public void FirePlayerStoppedUsingInteractableEvent(Player.Player player, AbstractInteractable interactable)
        {
            if (PlayerStoppedUsingInteractableEvent != null) PlayerStoppedUsingInteractableEvent(player, interactable);
        }
        #endregion

        #region PlayerStartedUsingActionToolEvent
        public delegate void PlayerStartedUsingActionToolEventHandler(Player.Player player, AbstractPlayerActionTool actionTool);
        public event PlayerStartedUsingActionToolEventHandler PlayerStartedUsingActionToolEvent;

        /// <summary>
        /// The action tool is passed through unchanged as AbstractPlayerActionTool. Handlers that
        /// need a concrete tool type must cast it themselves.
        /// </summary>
        public void FirePlayerStartedUsingActionToolEvent(Player.Player player, AbstractPlayerActionTool actionTool)
        {
            if (PlayerStartedUsingActionToolEvent != null) PlayerStartedUsingActionToolEvent(player, actionTool);
        }
        #endregion

        #region PlayerStoppedUsingActionToolEvent
        public delegate void PlayerStoppedUsingActionToolEventHandler(Player.Player player, AbstractPlayerActionTool actionTool);
        public event PlayerStoppedUsingActionToolEventHandler PlayerStoppedUsingActionToolEvent;

        public void FirePlayerStoppedUsingActionToolEvent(Player.Player player, AbstractPlayerActionTool actionTool)
        {
            if (PlayerStoppedUsingActionToolEvent != null) PlayerStoppedUsingActionToolEvent(player, actionTool);
        }
        #endregion
        
        #region PlayerStartedUsingAlarmToolEvent
        public delegate void PlayerStartedUsingAlarmToolEventHandler(Player.Player player, AbstractPlayerAlarmTool alarmTool);
        public event PlayerStartedUsingAlarmToolEventHandler PlayerStartedUsingAlarmToolEvent;

        /// <summary>
        /// Each handler receives the alarm tool under its abstract type AbstractPlayerAlarmTool, in
        /// the order the handlers subscribed.
        /// </summary>
        public void FirePlayerStartedUsingAlarmToolEvent(Player.Player player, AbstractPlayerAlarmTool alarmTool)
        {
            if (PlayerStartedUsingAlarmToolEvent != null) PlayerStartedUsingAlarmToolEvent(player, alarmTool);
        }
        #endregion

        #region PlayerStoppedUsingAlarmToolEvent
        public delegate void PlayerStoppedUsingAlarmToolEventHandler(Player.Player player, AbstractPlayerAlarmTool alarmTool);
        public event PlayerStoppedUsingAlarmToolEventHandler PlayerStoppedUsingAlarmToolEvent;

        public void FirePlayerStoppedUsingAlarmToolEvent(Player.Player player, AbstractPlayerAlarmTool alarmTool)
        {
            if (PlayerStoppedUsingAlarmToolEvent != null) PlayerStoppedUsingAlarmToolEvent(player, alarmTool);
        }
        #endregion

        #region PlayerFallIntoWaterEvent
        /// <summary>
        /// Unlike the other events here, this one carries only the player and no second object.
        /// </summary>
        public delegate void PlayerFallIntoWaterEventHandler(Player.Player player);
        public event PlayerFallIntoWaterEventHandler PlayerFallIntoWaterEvent;

        public void FirePlayerFallIntoWaterEvent(Player.Player player)
        {
            // When nothing is listening, the fall goes unreported and the call simply returns.
            if (PlayerFallIntoWaterEvent != null) PlayerFallIntoWaterEvent(player);
        }
        #endregion

        #region PlayerLeavesSlideEvent
        /// <summary>
        /// Handlers get the Slide the player left alongside the player. This is the only event here
        /// that takes a Slide.
        /// </summary>
        public delegate void PlayerLeavesSlideEventHandler(Player.Player player, Slide slide);
        public event PlayerLeavesSlideEventHandler PlayerLeavesSlideEvent;

        public void FirePlayerLeavesSlideEvent(Player.Player player, Slide slide)
        {
            // As with the other Fire methods, an exception in any handler reaches the caller and
            // skips the handlers after it.
            if (PlayerLeavesSlideEvent != null) PlayerLeavesSlideEvent(player, slide);
        }
        #endregion
    }
}
