/*
 * Sends a guest to rest on the nearest free sunbed. Perform picks a bed. It either walks the guest
 * there through a WalkingTowardsState that re-enters this state with the at-chair flag set, or it
 * claims the bed and starts GoLayDown. From then on, animation events drive the rest: LayedDown,
 * LayingDown and StandUp hand off in turn until the bed is freed and the guest walks again. The
 * guest and bed are kept in fields because these handlers run after Perform ends.
 */
using System;
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Guest.State.States;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.AI;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
    public class RestingOnSunbedState : IGuestState
    {
        private Guest _guest;
        private Sunbed _sunbed;
        /// <summary>
        /// This is true only when the guest arrives through the WalkingTowardsState created in
        /// Perform. A false value always makes the guest walk to the bed first.
        /// </summary>
        private readonly bool _isAtChair;

        public RestingOnSunbedState(bool atChair)
        {
            _isAtChair = atChair;
        }


        public IEnumerator Perform(Guest guest)
        {
            _guest = guest;

            var chair = ChooseChair(_guest);
            if (chair == null)
            {
                yield return new WaitUntil(() => _guest.Agent.enabled);
                _guest.StateController.StateFinished(this, new WalkingState());
                MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(_guest,MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.CantFindBed);
                yield break;
            }

            // The distance check and the walk need the agent on a NavMesh, so the guest is
            // teleported each frame until it is.
            while (!_guest.Agent.isOnNavMesh)
            {
                _guest.TeleportToClosestNavMesh();
                yield return null;
            }
            
            // Even with the flag set, a guest more than 6 units from the bed's start point walks
            // there again.
            if (Vector3.Distance(chair.GuestStartAnimTransform.position, _guest.transform.position) > 6
                || !_isAtChair)
            {
                IGuestState walkingTowards = new WalkingTowardsState(chair.GuestStartAnimTransform.position, new RestingOnSunbedState(true));
                _guest.StateController.StateFinished(this, walkingTowards);
                yield break;
            }

            // The bed is checked again because another guest may have claimed it during the walk.
            if (_guest.IsOnFire || chair.IsOccupied)
            {
                EndState();
                yield break;
            }

            chair.IsOccupied = true;
            _sunbed = chair;
            _guest.StartCoroutine(GoLayDown(chair));
        }


        private void EndState()
        {
            _guest.StateController.OverrideCurrentState(new WalkingState());
            _guest.Animator.SetBool("GaatLiggen", false);
            _guest.Animator.SetBool("GaatStaan", false);
        }

        private IEnumerator GoLayDown(Sunbed chair)
        {
            // Physics and navigation are switched off so the guest can be turned and placed by
            // hand.
            _guest.Body.isKinematic = true;
            _guest.Agent.enabled = false;
            // The guest turns 5 degrees per frame, always in the same direction, until its yaw is
            // within 5 degrees of the bed's. A bed at 90 and a guest at 0 takes 18 frames.
            // Catching fire stops the turn.
            while (Math.Abs(chair.transform.rotation.eulerAngles.y - _guest.transform.rotation.eulerAngles.y) >= 5 &&!_guest.IsOnFire)
            {
                _guest.transform.Rotate(0, 5, 0);
                yield return new WaitForEndOfFrame();
            }
            if (!_guest.IsOnFire)
            {
                chair.Guest = _guest;
                _guest.transform.rotation = chair.transform.rotation;
                _guest.transform.position = chair.GuestStartAnimTransform.position;
                MonoSingleton<GuestEventManager>.Instance.GuestLayedDownEvent += LayedDown;
                _guest.Animator.SetBool("GaatLiggen", true);
            }
            else
            {
                chair.IsOccupied = false;
                _guest.Body.isKinematic = false;
                _guest.Agent.enabled = true;
                EndState();
            }
        }

        private void LayedDown(Guest eventGuest)
        {
            // The event is shared by all guests, so each handler acts only for its own guest.
            if (_guest.Equals(eventGuest))
            {
                _guest.StartCoroutine(LayingDown());
            }
        }

        private void StandUp(Guest eventGuest)
        {
            if (_guest.Equals(eventGuest))
            {
                _guest.Animator.SetBool("GaatStaan", false);
                _guest.Agent.enabled = true;
                _guest.Body.isKinematic = false;
                _sunbed.IsOccupied = false;
                // Random.Range with ints excludes the upper bound and gives 0 to 99. A
                // ChanceClosingParasol of 30 therefore closes the parasol in 30 of 100 cases.
                if (UnityEngine.Random.Range(0, 100) <
                    MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceClosingParasol)
                {
                    _sunbed.CloseParasol();
                }

                _sunbed.Guest = null;
                MonoSingleton<GuestEventManager>.Instance.GuestStoodUpEvent -= StandUp;
                MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(_guest,MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.LayDown);
                EndState();
            }
        }

        private IEnumerator LayingDown()
        {
            // Guest is for a bit laying down
            _guest.Animator.SetBool("GaatLiggen", false);

            var startResting = Time.time;
            var timeAtChair = UnityEngine.Random.Range(MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.MinTimeChair, MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.MaxTimeChair);

            // The guest rests for a random time between MinTimeChair and MaxTimeChair, or less if
            // it catches fire.
            yield return new WaitUntil(() => timeAtChair + startResting < Time.time || _guest.IsOnFire);
            
            MonoSingleton<GuestEventManager>.Instance.GuestLayedDownEvent -= LayedDown;
            // StandUp is subscribed only after the rest is over, so an earlier stood-up event is
            // ignored for this guest.
            MonoSingleton<GuestEventManager>.Instance.GuestStoodUpEvent += StandUp;
            _guest.Animator.SetBool("GaatStaan", true);
        }

        private Sunbed ChooseChair(Guest guest)
        {
            if (guest.Agent.isOnNavMesh)
            {
                guest.Agent.Resume();    
            }
            
            // A distance near zero marks that no bed is picked yet. The first free bed is taken,
            // and each later one replaces it only if it is nearer.
            float closestDistance = 0;
            Sunbed chair = null;
            var chairs = MonoSingleton<ChairManager>.Instance.List;
            foreach (var c in chairs)
            {
                if (c == null)
                {
                    Log.Warn(Log.Regards.Design, "One of the chairs is missing Chair script!");
                    continue;
                }
                
                if (c.IsOccupied) continue;

                var distance = Vector3.Distance(guest.transform.position, c.gameObject.transform.position);
                if (closestDistance > distance || Math.Abs(closestDistance) < .01f)
                {
                    closestDistance = distance;
                    chair = c;
                }
            }

            return chair;
            
        }

        public GuestStates GetState()
        {
            return GuestStates.RestingOnChair;
        }
    }
}
