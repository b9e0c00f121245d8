/*
 * When the attached state ends, releases movement and then calls Use on the held pickup, so the
 * pickup takes effect at the end of the animation.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.Animation
{
    public class UsePickupAnimationBehaviour : StateMachineBehaviour {
        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            var player = animator.GetComponent<Player>();
            if (player != null) {
                player.PlayerState.SetMovementStopped(false);
                // CurrentPickup is not null-checked, so a pickup must be held whenever this state
                // exits.
                player.Interactions.CurrentPickup.Use();
            }
        }
    }

}
