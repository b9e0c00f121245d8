using System.Collections;
using PoolPartyPanic.Assets.Scripts.Guest.Config;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
    /// <summary>
    /// The guest is hit by the player's towel: pushed away from the player and stunned, then carries on
    /// </summary>
    public class KnockBackState : IGuestState
    {
        private readonly Player.Player _player;

        public KnockBackState(Player.Player player)
        {
            _player = player;
        }

        public IEnumerator Perform(Guest guest)
        {
            StateConfig config = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States;

            Vector3 away = guest.transform.position - _player.transform.position;
            away.y = 0f;
            away = away.normalized;

            // The agent would hold the guest on its path; it stays off while in knock back
            guest.Agent.enabled = false;
            guest.Animator.SetTrigger("doKnockBack");
            if (guest.StunParticleSystem != null)
            {
                guest.StunParticleSystem.Play();
            }

            MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(guest,
                MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.GetSlapped);

            // Pushed away with the knock back force, slowing down to a stop by the end of the stun
            float startTime = Time.time;
            while (Time.time < startTime + config.SecondsStunned)
            {
                float speed = config.KnockBackForce * (1f - (Time.time - startTime) / config.SecondsStunned);
                guest.transform.position += away * speed * Time.deltaTime;
                yield return null;
            }

            if (guest.StunParticleSystem != null)
            {
                guest.StunParticleSystem.Stop();
            }

            // A knock back is not stopped when overridden, so only hand over if nothing else took over meanwhile
            if (guest.StateController.CurrentState == this)
            {
                guest.StateController.StateFinished(this, null);
            }
        }

        public GuestStates GetState()
        {
            return GuestStates.KnockBack;
        }
    }
}
