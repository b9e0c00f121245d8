/*
 * Acts as the central relay for guest events. Game code calls a Fire method, which raises the
 * matching event and passes its arguments through unchanged to every subscriber. Subscribers reach
 * it through the singleton instance and add or remove handlers with += and -=. Each event has its
 * own delegate type, so a handler must match that exact signature. The only state kept is the
 * subscriber lists, and nothing is raised unless a Fire method is called. No Fire method checks
 * the guest or its other arguments for null.
 */
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Guest.State;
using PoolPartyPanic.Assets.Scripts.Level;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Manager.Event
{
    public class GuestEventManager : MonoSingleton<GuestEventManager>
    {
        /// <summary>
        /// Carries the guest and the GuestStates value handed to FireGuestSwitchStateEvent.
        /// </summary>
        public delegate void GuestSwitchedStateEventHandler(Guest.Guest guest, GuestStates guestState);

        public event GuestSwitchedStateEventHandler GuestSwitchedStateEvent;

        public delegate void GuestCaughtFireEventHandler(Guest.Guest guest);

        /// <summary>
        /// This event has no Event suffix, unlike the others, so subscribers use GuestCaughtFire as
        /// written.
        /// </summary>
        public event GuestCaughtFireEventHandler GuestCaughtFire;
        
        public delegate void GuestBurnedToCrispEventHandler(Guest.Guest guest);
        
        public event GuestBurnedToCrispEventHandler GuestBurnedToCrispEvent;

        /// <summary>
        /// Both entrance events pass the guest first and the Entrance second.
        /// </summary>
        public delegate void GuestJoinedParkEntranceQueueEventHandler(Guest.Guest guest, Entrance entrance);

        public event GuestJoinedParkEntranceQueueEventHandler GuestJoinedQueueEvent;

        public delegate void GuestEntersParkEventHandler(Guest.Guest guest, Entrance entrance);

        public event GuestEntersParkEventHandler GuestEntersParkEvent;

        /// <summary>
        /// Passes the Parasol supplied by the caller along with the guest.
        /// </summary>
        public delegate void GuestClosesParasolEventHandler(Guest.Guest guest, Parasol parasol);

        public event GuestClosesParasolEventHandler GuestClosesParasolEvent;

        /// <summary>
        /// The slap and lure events carry the Player passed by the caller as their second argument.
        /// </summary>
        public delegate void GuestGetsSlappedEventHandler(Guest.Guest guest, Player.Player player);

        public event GuestGetsSlappedEventHandler GuestGetSlappedEvent;

        public delegate void GuestGetsLuredEventHandler(Guest.Guest guest, Player.Player player);

        public event GuestGetsLuredEventHandler GuestGetsLuredEvent;
        
        /// <summary>
        /// Takes only the guest, so no other object involved is passed.
        /// </summary>
        public delegate void GuestGetsExtinguishedEventHandler(Guest.Guest guest);

        public event GuestGetsExtinguishedEventHandler GuestGetsExtinguishedEvent;

        /// <summary>
        /// The satisfaction float is forwarded as given, and no range is enforced here.
        /// </summary>
        public delegate void GuestGetsSatisfiedEventHandler(Guest.Guest guest, float satisfaction);

        public event GuestGetsSatisfiedEventHandler GuestGetsSatisfiedEvent;

        /// <summary>
        /// The pool events put the Pool before the guest, the reverse of the other two-argument
        /// events.
        /// </summary>
        public delegate void GuestEnteredPoolEventHandler(Pool pool, Guest.Guest guest);

        public event GuestEnteredPoolEventHandler GuestEnteredPoolEvent;

        public delegate void GuestLeftPoolEventHandler(Pool pool, Guest.Guest guest);

        /// <summary>
        /// Raised by FireGuestLeftPoolEvent; the event name uses the plural Guests.
        /// </summary>
        public event GuestLeftPoolEventHandler GuestsLeftPoolEvent;

        public delegate void GuestLayedDownEventHandler(Guest.Guest guest);

        public event GuestLayedDownEventHandler GuestLayedDownEvent;

        public delegate void GuestStoodUpEventHandler(Guest.Guest guest);

        public event GuestStoodUpEventHandler GuestStoodUpEvent;

        public delegate void GuestGetsCreamedEventHandler(Guest.Guest guest);

        public event GuestGetsCreamedEventHandler GuestGetsCreamedEvent;

        public delegate void GuestFallsIntoWaterEventHandler(Guest.Guest guest);

        public event GuestFallsIntoWaterEventHandler GuestFallsIntoWaterEvent;

        public delegate void GuestEnteredSlideEventHandler(Guest.Guest guest, Slide slide);

        public event GuestEnteredSlideEventHandler GuestEnteredSlideEvent;
        
        public delegate void GuestExitedSlideEventHandler(Guest.Guest guest, Slide slide);

        public event GuestExitedSlideEventHandler GuestExitedSlideEvent;

        /// <summary>
        /// Each Fire method makes the same check: an event with no subscribers is null, and
        /// invoking it would throw a NullReferenceException.
        /// </summary>
        public void FireGuestSwitchStateEvent(Guest.Guest guest, GuestStates state)
        {
            if (GuestSwitchedStateEvent != null)
            {
                GuestSwitchedStateEvent(guest, state);
            }
        }
        
        public void FireGuestCaughtFireEvent(Guest.Guest guest)
        {
            if (GuestCaughtFire != null)
            {
                GuestCaughtFire(guest);
            }
        }
        
        /// <summary>
        /// Separate from GuestCaughtFire, and this class does not order or link the two.
        /// </summary>
        public void FireGuestBurnedToCrispEvent(Guest.Guest guest)
        {
            if (GuestBurnedToCrispEvent != null)
            {
                GuestBurnedToCrispEvent(guest);
            }
        }

        public void FireGuestJoinedQueueEvent(Guest.Guest guest, Entrance entrance)
        {
            if (GuestJoinedQueueEvent != null)
            {
                GuestJoinedQueueEvent(guest, entrance);
            }
        }

        public void FireGuestEntersParkEvent(Guest.Guest guest, Entrance entrance)
        {
            if (GuestEntersParkEvent != null)
            {
                GuestEntersParkEvent(guest, entrance);
            }
        }

        public void FireGuestClosesParasolEvent(Guest.Guest guest, Parasol parasol)
        {
            if (GuestClosesParasolEvent != null)
            {
                GuestClosesParasolEvent(guest, parasol);
            }
        }

        public void FireGuestGetSlappedEvent(Guest.Guest guest, Player.Player player)
        {
            if (GuestGetSlappedEvent != null)
            {
                GuestGetSlappedEvent(guest, player);
            }
        }
        
        public void FireGuestGetsLuredEvent(Guest.Guest guest, Player.Player player)
        {
            if (GuestGetsLuredEvent != null)
            {
                GuestGetsLuredEvent(guest, player);
            }
        }
        
        /// <summary>
        /// Call it by this exact name. It raises GuestGetsExtinguishedEvent.
        /// </summary>
        public void FireGuestGetsExtinghuisedEvent(Guest.Guest guest)
        {
            if (GuestGetsExtinguishedEvent != null)
            {
                GuestGetsExtinguishedEvent(guest);
            }
        }

        /// <summary>
        /// Handlers run synchronously in subscription order, so a handler that throws stops the
        /// remaining handlers, and the exception reaches the caller.
        /// </summary>
        public void FireGuestGetsSatisfiedEvent(Guest.Guest guest, float satisfaction)
        {
            if (GuestGetsSatisfiedEvent != null)
            {
                GuestGetsSatisfiedEvent(guest, satisfaction);
            }
        }

        public void FireGuestEnteredPoolEvent(Pool pool, Guest.Guest guest)
        {
            if (GuestEnteredPoolEvent != null)
            {
                GuestEnteredPoolEvent(pool, guest);
            }
        }

        /// <summary>
        /// Raises GuestsLeftPoolEvent with the pool first, matching the entered event.
        /// </summary>
        public void FireGuestLeftPoolEvent(Pool pool, Guest.Guest guest)
        {
            if (GuestsLeftPoolEvent != null)
            {
                GuestsLeftPoolEvent(pool, guest);
            }
        }

        /// <summary>
        /// Lying down and standing up are separate events, and nothing here pairs them.
        /// </summary>
        public void FireGuestLayedDownEvent(Guest.Guest guest)
        {
            if (GuestLayedDownEvent != null)
            {
                GuestLayedDownEvent(guest);
            }
        }

        public void FireGuestStoodUpEvent(Guest.Guest guest)
        {
            if (GuestStoodUpEvent != null)
            {
                GuestStoodUpEvent(guest);
            }
        }

        public void FireGuestGetsCreamedEvent(Guest.Guest guest)
        {
            if (GuestGetsCreamedEvent != null)
            {
                GuestGetsCreamedEvent(guest);
            }
        }
        
        public void FireGuestFallsIntoWaterEvent(Guest.Guest guest)
        {
            if (GuestFallsIntoWaterEvent != null)
            {
                GuestFallsIntoWaterEvent(guest);
            }
        }
        
        /// <summary>
        /// The slide events pass the Slide as the second argument.
        /// </summary>
        public void FireGuestEnteredSlideEvent(Guest.Guest guest, Slide slide)
        {
            if (GuestEnteredSlideEvent != null)
            {
                GuestEnteredSlideEvent(guest, slide);
            }
        }
        
        public void FireGuestExitedSlideEvent(Guest.Guest guest, Slide slide)
        {
            if (GuestExitedSlideEvent != null)
            {
                GuestExitedSlideEvent(guest, slide);
            }
        }
    }
}
