/*
 * Turns player and world interactions into changes on a single Guest. Slaps and taunts cast the
 * interactor to Player and force a new state through the guest's StateController. Water contact
 * toggles IsInWater and puts the guest out, extinguisher hits go to the heat controller, and
 * sunscreen starts a timed coroutine on the guest. Slap and water changes run inside
 * Guest.Interact, and notifications go out through the GuestEventManager singleton. The only state
 * kept here is the sunscreen gate, which the sunscreen coroutine reopens.
 */
using PoolPartyPanic.Assets.Scripts.Guest.State.States;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Log = PoolPartyPanic.Assets.Scripts.Utils.Log;

namespace PoolPartyPanic.Assets.Scripts.Guest
{
    public class GuestInteractionHandler
    {
        private readonly Guest _guest;
        private Vector3 _destination;
        private float _oldSpeed;
        /// <summary>
        /// Gates ApplySunscreen: it is cleared on each accepted application and set again by
        /// SunScreenProtect once 75% of the protection time has passed.
        /// </summary>
        private bool _canApplySunScreen;

        public GuestInteractionHandler(Guest guest)
        {
            _guest = guest;
            _canApplySunScreen = true;
        }

        /// <summary>
        /// A non-Player interactor throws at the cast, which is logged, and then no slapped event
        /// is fired.
        /// </summary>
        public void GetSlapped(IInteractor interactor)
        {
            try
            {
                var player = (Player.Player)interactor;
                // IsInKnockBack is set even when the controller keeps the current state, for
                // example for a guest resting on a chair.
                _guest.Interact(() => {
                    _guest.IsInKnockBack = true;
                    _guest.StateController.OverrideCurrentState(new KnockBackState(player));
                }, true);

                MonoSingleton<GuestEventManager>.Instance.FireGuestGetSlappedEvent(_guest, player);
            }
            catch (System.InvalidCastException)
            {
                Log.Error(Log.Regards.Development, "IInteractor could not be cast to Player in #GetSlapped");
            }
        }

        /// <summary>
        /// Only a burning guest can be lured. For any other guest the call does nothing.
        /// </summary>
        public void GetTaunted(IInteractor interactor)
        {
            if (_guest.IsOnFire)
                try
                {
                    var player = (Player.Player)interactor;
                    _guest.StateController.OverrideCurrentState(new FollowPlayerState(player));
                    MonoSingleton<GuestEventManager>.Instance.FireGuestGetsLuredEvent(_guest, player);
                }
                catch (System.InvalidCastException)
                {
                    Log.Error(Log.Regards.Development, "IInteractor could not be cast to Player in #GetTaunted");
                }
        }

        public void DecreaseHeatByValue(float heatReduceValue)
        {
            _guest.HeatController.HitByExtinguisher(heatReduceValue);
        }

        /// <summary>
        /// Entering water sets the flags and pool only on the first call, but the fire check runs
        /// on every call. Leaving water clears IsInWater and the heat controller's pool.
        /// </summary>
        public void HitWater(bool inWater, Pool pool = null)
        {
            _guest.Interact(() => {
                if (inWater)
                {
                    if (!_guest.IsInWater)
                    {
                        _guest.IsInWater = true;
                        // Next(0, 2) has an exclusive upper bound, so the swimming animation
                        // variant is 0 or 1.
                        var rnd = new System.Random();
                        _guest.Animator.SetInteger("SwimmingState", rnd.Next(0, 2));
                        if (pool != null) _guest.HeatController.CurrentPool = pool;
                    }

                    // This is checked even when the guest is already in water, so a guest who
                    // catches fire while swimming is put out on the next call.
                    if (_guest.IsOnFire)
                    {
                        _guest.IsOnFire = false;
                        _guest.StateController.OverrideCurrentState(new OffFireState());
                    }
                }
                else
                {
                    if (_guest.IsInWater)
                    {
                        _guest.IsInWater = false;
                        _guest.HeatController.CurrentPool = null;
                    }
                }
            }, true);
        }

        /// <summary>
        /// While the gate is closed, calls are ignored, including their satisfaction and creamed
        /// events.
        /// </summary>
        public void ApplySunscreen(float precentProtected, float secondsProtected)
        {
            if (_canApplySunScreen)
            {
                _canApplySunScreen = false;
                _guest.StartCoroutine(SunScreenProtect(precentProtected, secondsProtected));
                MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(
                    _guest,
                    MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.GetCreamed
                );
                MonoSingleton<GuestEventManager>.Instance.FireGuestGetsCreamedEvent(_guest);
            }
        }

        /// <summary>
        /// Example: secondsProtected 10 allows reapplying after 7.5 s and clears HasSunscreen after
        /// 10 s. The WaitUntil reads the guest's current StartSunscreen, so a reapplication
        /// overwrites it and postpones when this earlier coroutine clears the flag.
        /// </summary>
        private System.Collections.IEnumerator SunScreenProtect(float precentProtected, float secondsProtected)
        {
            _guest.HasSunscreen = true;
            _guest.StartSunscreen = Time.time;
            _guest.SecondsSunscreen = secondsProtected;
            yield return new WaitForSeconds(secondsProtected * 0.75f);
            _canApplySunScreen = true;
            yield return new WaitUntil(() => _guest.StartSunscreen + secondsProtected < Time.time);
            _guest.HasSunscreen = false;
        }
    }
}
