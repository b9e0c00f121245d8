/*
 * Keeps a guest swimming for up to MaxTimeSwim seconds. Every half second it checks the elapsed
 * time. While time remains, it keeps the agent on a NavMesh and starts a new "Pool" path search
 * once the guest is within one unit of its destination. When time is up, it waits for the agent to
 * be enabled and finishes, handing over to walking if the guest is on fire.
 */
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
    public class SwimmingState : IGuestState
    {
        public IEnumerator Perform(Guest guest)
        {
            var startTime = Time.time;
            var stateRunning = true;
            
            // Ensures the guest to spawn on a NavMesh
            while (!guest.Agent.isOnNavMesh)
            {
                guest.TeleportToClosestNavMesh();
                yield return null;
            }

            guest.StartCoroutine(guest.SearchForCompleteablePath(this, "Pool"));
            while (stateRunning)
            {
                yield return new WaitForSeconds(0.5f);
                // Example: with a start at 10 and MaxTimeSwim 20, a check at 29.5 keeps the guest
                // swimming, and the first check at or after 30 ends it.
                if (startTime + MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.MaxTimeSwim >
                    Time.time)
                {
                    while (!guest.Agent.isOnNavMesh)
                    {
                        guest.TeleportToClosestNavMesh();
                        yield return null;
                    }
                    if (guest.Agent.remainingDistance < 1)
                    {
                        guest.StartCoroutine(guest.SearchForCompleteablePath(this, "Pool"));
                    }
                    continue;
                }

                yield return new WaitUntil(() => guest.Agent.enabled);
                if (guest.IsOnFire)
                {
                    guest.StateController.StateFinished(this, new WalkingState());
                    continue;
                }

                stateRunning = false;
                guest.StateController.StateFinished(this, null);
            }
            
        }

        public GuestStates GetState()
        {
            return GuestStates.Swimming;
        }
    }
}
