/*
 * Walks a guest to one fixed point and then hands it over to the follow-up state given at
 * construction. The agent must be enabled and on the nav mesh before the destination is set.
 * Arrival counts as a remaining distance of 0.5 units or less.
 */
using System.Collections;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
    using System.Collections.Generic;
    using Config;
    using Level.Interactable;
    using Level.Interactable.Pool;
    using Manager;
    using Player;
    using TargetsSystem;
    using UnityEngine;
    using Utils;
    using Random = UnityEngine.Random;

    public class WalkingTowardsState : IGuestState
    {
        /// <summary>
        /// state is the state to enter on arrival; null finishes with no follow-up.
        /// </summary>
        public WalkingTowardsState(Vector3 dest, IGuestState state)
        {
            _destination = dest;
            _newState = state;
        }

        private readonly Vector3 _destination;
        private readonly IGuestState _newState;

        public IEnumerator Perform(Guest guest)
        {
            yield return new WaitUntil(() => guest.Agent.enabled && guest.Agent.isOnNavMesh);

            guest.Agent.SetDestination(_destination);
            // The one-second pause comes before the arrival check reads remainingDistance, which
            // can be stale while the new path is still being computed.
            yield return new WaitForSeconds(1);

            // Both conditions are checked every frame, so arrival is only detected while the agent
            // is enabled.
            yield return new WaitUntil(() => guest.Agent.enabled && guest.Agent.remainingDistance <= 0.5); // arrived

            if (_newState != null)
            {
                guest.StateController.StateFinished(this, _newState);
            }
            else
            {
                guest.StateController.StateFinished(this, null);
            }
        }

        public GuestStates GetState()
        {
            return GuestStates.WalkingTowards;
        }
    }
}
