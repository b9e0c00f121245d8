/*
 * Steers a guest after the player for SecondsToFollowPlayer seconds, taken from the scene's guest
 * config. It re-targets the player's current position every half second, then hands control back
 * to the state controller.
 */
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
    /// <summary>
    /// The guest is lured by the whistle: walks after the player for a while, then carries on
    /// </summary>
    public class FollowPlayerState : IGuestState
    {
        private readonly Player.Player _player;

        public FollowPlayerState(Player.Player player)
        {
            _player = player;
        }

        public IEnumerator Perform(Guest guest)
        {
            float startTime = Time.time;
            float secondsToFollow = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.SecondsToFollowPlayer;

            // With 5 seconds to follow, about ten half-second updates run.
            while (startTime + secondsToFollow > Time.time)
            {
                // An agent off the NavMesh cannot take a destination, so the guest is teleported
                // back, one try per frame, before SetDestination.
                while (!guest.Agent.isOnNavMesh)
                {
                    guest.TeleportToClosestNavMesh();
                    yield return null;
                }

                guest.Agent.SetDestination(_player.transform.position);
                yield return new WaitForSeconds(0.5f);
            }

            yield return new WaitUntil(() => guest.Agent.enabled);
            guest.StateController.StateFinished(this, null);
        }

        public GuestStates GetState()
        {
            return GuestStates.FollowPlayer;
        }
    }
}
