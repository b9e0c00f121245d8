/*
 * On entering the attached state, freezes player movement and moves the mesh offset transform back
 * to its local origin. There is no exit callback, so movement stays frozen until something else
 * releases it.
 */
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.Animation
{
    public class FlipBucketAnimationBehaviour : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            var player = animator.GetComponent<Player>();
            if (player != null) {
                player.PlayerState.SetMovementStopped(true);
                player.MeshOffsetTransform.localPosition = Vector3.zero;
            }
        }
    }
}
