/*
 * Turns the player toward the pickup being picked up when the attached state starts, and when it
 * ends reports through the PlayerAnimationEventManager singleton that picking up stopped, passing
 * that same pickup. Both steps read Interactions.PickupablePickUp, so it must stay set for the
 * whole state.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.Animation
{
    public class PickupPickupAnimationBehaviour : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            var player = animator.GetComponent<Player>();
            if (player != null)
            {
                player.gameObject.transform.rotation = Quaternion.LookRotation((player.Interactions.PickupablePickUp.gameObject.transform.position - player.gameObject.transform.position).normalized);
                // Keeps only the yaw, so a pickup higher or lower than the player does not tilt
                // them.
                player.gameObject.transform.localEulerAngles = new Vector3(0, player.gameObject.transform.localEulerAngles.y, 0);
            }
        }
        
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            var player = animator.GetComponent<Player>();
            if (player != null) {
                MonoSingleton<PlayerAnimationEventManager>.Instance.FirePlayerStoppedPickingUpPickupEvent(player, player.Interactions.PickupablePickUp);
            }
        }
    }
}
