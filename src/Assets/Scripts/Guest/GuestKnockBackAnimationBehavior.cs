/*
 * Keeps Guest.IsInKnockBack in step with the animator. The flag is set on entering the animator
 * state that carries this behaviour and cleared on exiting it, but only for animators whose object
 * has a Guest.
 */
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest
{
    public class GuestKnockBackAnimationBehavior : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            var guest = animator.GetComponent<Guest>();
            if (guest != null)
            {
                guest.IsInKnockBack = true;
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            var guest = animator.GetComponent<Guest>();
            if (guest != null)
            {
                guest.IsInKnockBack = false;
            }
        }
    }
}
