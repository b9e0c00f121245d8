/*
 * When the animator leaves the attached state, reports the player's fall into water through the
 * PlayerAnimationEventManager singleton, so listeners react only once the fall animation has
 * finished.
 */
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.Animation
{
    public class FallIntoPoolAnimationBehaviour : StateMachineBehaviour
    {
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            var player = animator.GetComponent<Player>();
            if (player != null) {
                Utils.MonoSingleton<PlayerAnimationEventManager>.Instance.FirePlayerFallIntoWaterEvent(player);
            }
        }
    }
}
