/*
 * Manages a queue of guests waiting at an entrance. Each guest added is sent to a slot 3 units
 * further behind the entrance, along its backward direction. Removing a guest sends every
 * remaining guest with an enabled agent to the slot that matches its new position in the line.
 * Start registers the entrance in the scene's list if SceneConfig.Awake has not already added it.
 */
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level
{
    public class Entrance : MonoBehaviour
    {
        public List<Guest.Guest> GuestsInLine { get; set; }

        private void Start()
        {
            // Registering this in the array
            if (!MonoSingleton<SceneManager>.Instance
                                            .CurrentSceneInfo.Entrances
                                            .Contains(this))
            {
                MonoSingleton<SceneManager>.Instance
                                           .CurrentSceneInfo
                                           .Entrances.Add(this);
            }
        }

        /// <summary>
        /// Adding a guest to the queue
        /// </summary>
        /// <param name="guest"></param>
        public void AddGuest(Guest.Guest guest)
        {
            // The list is created on first use, so GuestsInLine is null until the first AddGuest
            // call.
            if (GuestsInLine == null)
            {
                GuestsInLine = new List<Guest.Guest>();
            }

            // The slot is computed before the guest is added, so the index equals the current
            // count. The first guest goes to the entrance itself, the second goes 3 units behind
            // it, the third 6 units behind, and so on.
            guest.Agent.SetDestination(transform.position -
                                       transform.forward *
                                       GuestsInLine.Count *
                                       3);

            GuestsInLine.Add(guest);
        }

        /// <summary>
        /// Removes a guest from the queue
        /// </summary>
        /// <param name="guest"></param>
        public void RemoveGuest(Guest.Guest guest)
        {
            // This expects AddGuest to have run at least once, because that is where the list is
            // created.
            GuestsInLine.Remove(guest);

            // Reserting all walk positions
            int i = 0;
            // i counts every guest in the line, including those whose agent is disabled, so each
            // guest keeps the slot that matches its list position. For example, removing the first
            // of three guests moves the other two to 0 and 3 units behind the entrance.
            foreach (Guest.Guest queuedGuest in GuestsInLine)
            {
                // Only guests with an enabled agent are given a new destination; a disabled agent
                // cannot take one.
                if (queuedGuest.Agent.enabled)
                {
                    queuedGuest.Agent.SetDestination(transform.position -
                                                transform.forward * i * 3);
                }

                i++;
            }
        }
    }
}
