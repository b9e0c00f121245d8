/*
 * Runs a guest's wandering behaviour as a coroutine. It first teleports the guest back onto the
 * nav mesh until the agent is on it, waits for the animator's "GaatStaan" flag to clear, and then
 * starts a search for a walkable path. Every half second, while the scene's maximum wander time
 * has not run out, it keeps the guest on the nav mesh and starts a new search once the guest is
 * close to its destination. When the time is up, it waits for the agent to be enabled and reports
 * to the state controller: it restarts as a new WalkingState if the guest is on fire, and
 * otherwise finishes with no follow-up state.
 */
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Guest.Config;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.TargetsSystem;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
    public class WalkingState : IGuestState
    {
        public WalkingState()
        {
        }

        public IEnumerator Perform(Guest guest)
        {
            var startTime = Time.time;
            var stateRunning = true;
            // Path searches need an agent on the nav mesh, so the guest is moved to the nearest
            // nav mesh point once per frame until that holds.
            while (!guest.Agent.isOnNavMesh)
            {
                guest.TeleportToClosestNavMesh();
                yield return null;
            }
            // The guest does not start walking while the animator's "GaatStaan" bool is still
            // true.
            yield return new WaitUntil(() => !guest.Animator.GetBool("GaatStaan"));
            guest.StartCoroutine(guest.SearchForCompleteablePath(this, "Walkable"));
            while (stateRunning)
            {
                yield return new WaitForSeconds(0.5f);

                // For example, with a start time of 10 s and MaxTimeWander of 30, this branch runs
                // until Time.time reaches 40 and the else branch runs after that.
                if (startTime + MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.MaxTimeWander > Time.time)
                {
                    while (!guest.Agent.isOnNavMesh)
                    {
                        guest.TeleportToClosestNavMesh();
                        yield return null;
                    }

                    // Within 3 units of the current destination, a new walkable path search starts
                    // so the guest keeps moving instead of idling at the target.
                    if (guest.Agent.remainingDistance < 3)
                    {
                        guest.StartCoroutine(guest.SearchForCompleteablePath(this, "Walkable"));
                    }
                }
                else
                {
                    // Finishing waits for an enabled agent, so a guest whose agent is disabled
                    // stays in this state.
                    yield return new WaitUntil(() => guest.Agent.enabled);
                    if(guest.IsOnFire){
                        //Its on fire, try it again
                        guest.StateController.StateFinished(this, new WalkingState());
                    }else{
                        // Wandering has ended.
                        stateRunning = false;
                        guest.StateController.StateFinished(this, null);
                    }
                }
            }
        }

        public GuestStates GetState()
        {
            return GuestStates.Walking;
        }
    }
}
