/*
 * Keeps the player still for the whole attached towel state: movement is frozen on enter and
 * released on exit. Both callbacks look up Player on the animator's GameObject and skip when it is
 * absent.
 */
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.Animation
{
    public class TowelAnimationBehaviour : StateMachineBehaviour {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            var player = animator.GetComponent<Player>();
            
            if (player != null)
            {
                player.PlayerState.SetMovementStopped(true);
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            var player = animator.GetComponent<Player>();
            if (player != null) {
                player.PlayerState.SetMovementStopped(false);
            }
        }
    }
}
