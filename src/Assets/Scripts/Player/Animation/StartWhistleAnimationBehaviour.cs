/*
 * Freezes player movement as the attached whistle state begins; EndWhistleAnimationBehaviour
 * releases it again on exit.
 */
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.Animation
{
    public class StartWhistleAnimationBehaviour : StateMachineBehaviour {
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            var player = animator.GetComponent<Player>();
            if (player != null) {
                player.PlayerState.SetMovementStopped(true);
            }
        }
    }
}
