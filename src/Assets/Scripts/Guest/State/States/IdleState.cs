/*
 * Keeps a guest standing idle. It teleports the guest toward the nav mesh until it is on it, stops
 * the agent and plays Idle with a random variant. It then waits for MaxTimeIdle or for the guest
 * to catch fire, and asks the controller for the next state. A switch listener resets the
 * animation variant and unsubscribes if the guest leaves Idle early. In that case the coroutine is
 * stopped and never reaches its own cleanup.
 */
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
    public class IdleState : IGuestState
    {
        private Guest _guest;

        public IEnumerator Perform(Guest guest)
        {
            _guest = guest;
            while (!guest.Agent.isOnNavMesh)
            {
                guest.TeleportToClosestNavMesh();
                yield return null;
            }
            guest.Agent.ResetPath();
            guest.Agent.velocity = Vector3.zero;
            guest.Animator.Play("Idle");
            // The integer Range has an exclusive upper bound, so the idle variant is 0 to 3.
            guest.Animator.SetInteger("IdleNumb", Random.Range(0, 4));

            MonoSingleton<GuestEventManager>.Instance.GuestSwitchedStateEvent += swithcedState;

            var startIdle = Time.time;
            // MaxTimeIdle is read from the config on every check.
            yield return new WaitUntil(() =>
                MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.MaxTimeIdle +
                startIdle < Time.time || guest.IsOnFire
            );
            guest.Animator.SetInteger("IdleNumb", 0);
            // Unsubscribing before StateFinished stops the switch to the next state from running
            // the handler as well.
            MonoSingleton<GuestEventManager>.Instance.GuestSwitchedStateEvent -= swithcedState;
            guest.StateController.StateFinished(this, null);
        }

        /// <summary>
        /// The switch event is shared by all guests, so only events for this state's guest and a
        /// non-Idle state are acted on.
        /// </summary>
        private void swithcedState(Guest guest, GuestStates state)
        {
            if (guest == _guest && !state.Equals(GuestStates.Idle))
            {
                guest.Animator.SetInteger("IdleNumb", 0);
                MonoSingleton<GuestEventManager>.Instance.GuestSwitchedStateEvent -= swithcedState;
            }
        }

        public GuestStates GetState()
        {
            return GuestStates.Idle;
        }
    }
}
