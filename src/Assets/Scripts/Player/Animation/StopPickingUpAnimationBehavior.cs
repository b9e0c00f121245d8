/*
 * Releases the player's movement when the animator leaves the attached state, undoing a freeze
 * made by an earlier state.
 */
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.Animation {
    public class StopPickingUpAnimationBehavior : StateMachineBehaviour {

        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            var player = animator.GetComponent<Player>();
            if (player != null) {
                player.PlayerState.SetMovementStopped(false);
            }
        }
    }
}
