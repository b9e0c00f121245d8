/*
 * Releases the player's movement when the animator leaves the attached state, and does nothing if
 * the animator's GameObject has no Player.
 */
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.Animation
{
    public class EndEmptyBucketAnimationBehaviour : StateMachineBehaviour {
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            var player = animator.GetComponent<Player>();
            if (player != null) {
                player.PlayerState.SetMovementStopped(false);
            }
        }
    }
}
