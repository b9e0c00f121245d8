/*
 * Freezes the player's movement while the attached animator state runs, and on leaving it releases
 * movement and stops a held pickup that is not a toggle. Both callbacks look up Player on the
 * animator's GameObject and do nothing when it has none.
 */
using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.Animation
{
    public class ActionAnimationBehaviour : StateMachineBehaviour {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            var player = animator.GetComponent<Player>();
            if (player != null) {
                player.PlayerState.SetMovementStopped(true);
            }
        }

        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            var player = animator.GetComponent<Player>();
            if (player != null) {
                player.PlayerState.SetMovementStopped(false);
                // Toggle pickups keep running after the animation ends, so only the others are
                // stopped here.
                if (player.Interactions.CurrentPickup != null && !player.Interactions.CurrentPickup.IsToggle)
                {
                    player.Interactions.CurrentPickup.StopUsing();    
                }
            }
        }
    }
}
