/*
 * Walks a new guest into the park. It picks a random entrance with a complete nav path and walks
 * until within 10 units of it. A second coroutine then joins the entrance queue and waits to be
 * first in line and within 1 unit. It waits SecondsAtGate, leaves the queue and walks
 * DistanceFowardAtEnter forward. Finally it starts WalkingState, fires the enter and satisfaction
 * events and moves the guest to the Guest layer. The queueing runs in its own coroutine on the
 * guest, separate from the enumerator the controller holds.
 */
using System.Collections;
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Level;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Random = UnityEngine.Random;
using Log = PoolPartyPanic.Assets.Scripts.Utils.Log;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
    public class EnterParkState : IGuestState
    {
        public IEnumerator Perform(Guest guest)
        {
            Entrance targetEntrance = null;
            try
            {
                var entrances = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.Entrances;
                var targetIsSet = false;
                var breakCounter = 0;
                // Random entrances are tried until one has a complete path. The counter is checked
                // after every attempt, so the 26th attempt ends Perform with no follow-up state.
                while (!targetIsSet)
                {
                    targetEntrance = entrances[Random.Range(0, entrances.Count)];
                    if (targetEntrance != null)
                    {
                        var path = new NavMeshPath();
                        guest.Agent.CalculatePath(targetEntrance.transform.position, path);
                        if (path.status == NavMeshPathStatus.PathComplete)
                        {
                            guest.Agent.SetPath(path);
                            targetIsSet = true;
                        }
                    }
                    else
                    Log.Warn(Log.Regards.Design,"List of entrances might be empty, amount of entrances [{0}]",entrances.Count);
                    if (++breakCounter > 25)
                    {
                        Log.Warn(Log.Regards.Design,"Couldn't find suitable entrance~! Guest Broke down!",entrances.Count);
                        yield break;
                    }
                }
            }
            catch (System.NullReferenceException)
            {
                // A null reference anywhere in the selection, such as missing scene info, ends the
                // state silently.
                yield break;
            }


            // wait until the agent is close to the entrance
            yield return new WaitUntil(() => guest.Agent.enabled && !float.IsInfinity(guest.Agent.remainingDistance) &&
                                             guest.Agent.remainingDistance < 10f);
            guest.StartCoroutine(WalkTroughEntrance(guest,targetEntrance));
        }
        private IEnumerator WalkTroughEntrance(Guest guest,Entrance entrance)
        {
            // join the queue at the gate
            entrance.AddGuest(guest);
            MonoSingleton<GuestEventManager>.Instance.FireGuestJoinedQueueEvent(guest, entrance);
            yield return new WaitForSecondsRealtime(0.5f);
            // The guest proceeds only when it is at the gate and first in GuestsInLine.
            yield return new WaitUntil(() => guest.Agent.enabled && !float.IsInfinity(guest.Agent.remainingDistance)
                                                                 && guest.Agent.remainingDistance < 1f && entrance.GuestsInLine.IndexOf(guest) == 0);
            // Wait a certain time at the gate based on their line
            yield return new WaitForSecondsRealtime(
                MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.SecondsAtGate
            );

            // When finished at gate
            guest.IsInPark = true;
            // Removing the guest lets the next guest in line become index 0.
            entrance.RemoveGuest(guest);

            var frontPosition =
                entrance.transform.position + entrance.transform.forward * MonoSingleton<SceneManager>.Instance
                    .CurrentSceneInfo.GuestConfig.States.DistanceFowardAtEnter;

            guest.Agent.SetDestination(frontPosition);
            yield return new WaitForSecondsRealtime(0.5f);
            yield return new WaitUntil(() =>
                guest.Agent.enabled && !float.IsInfinity(guest.Agent.remainingDistance) &&
                guest.Agent.remainingDistance < 1f);
            // StateFinished starts WalkingState through the controller. This coroutine is not the
            // one the controller holds, so it keeps running to fire the events and switch layers.
            guest.StateController.StateFinished(this, new WalkingState());
            MonoSingleton<GuestEventManager>.Instance.FireGuestEntersParkEvent(guest, entrance);
            MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(guest,
                MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.EntersPark);
            // The guest's own object and each RaycastHitTransforms object are moved to the Guest
            // layer only once the guest is inside the park.
            guest.gameObject.layer = LayerMask.NameToLayer("Guest");
            guest.RaycastHitTransforms.ForEach(t => { t.gameObject.layer = LayerMask.NameToLayer("Guest"); });
        }

        public GuestStates GetState()
        {
            return GuestStates.EnterPark;
        }
    }
}
