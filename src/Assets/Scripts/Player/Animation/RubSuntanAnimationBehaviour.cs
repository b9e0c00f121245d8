/*
 * Plays out sunscreen rubbing: entering the attached state freezes movement and mouse rotation,
 * hides the held pickup's mesh, puts a copy of the bottle prefab in the right hand and turns the
 * player toward the interactable. Leaving the state undoes each of these and reports through
 * PlayerAnimationEventManager that the interactable is no longer in use. The renderer and spawned
 * bottle fields carry what enter changed over to exit.
 */
using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.Animation {
    public class RubSuntanAnimationBehaviour : StateMachineBehaviour {
        private AbstractPickupable _pickup;
        /// <summary>
        /// Bottle copy made on enter and destroyed on exit; it is not created when the Bottle
        /// prefab is missing.
        /// </summary>
        private GameObject _spawnedBottle;
        /// <summary>
        /// Renderer of the held pickup, hidden on enter and shown again on exit.
        /// </summary>
        private MeshRenderer _pickupRenderer;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            var player = animator.GetComponent<Player>();
            
            if (player != null)
            {
                player.PlayerState.SetMouseRotationStopped(true);
                player.PlayerState.SetMovementStopped(true);
                if (player.Interactions.CurrentPickup != null)
                {
                    _pickupRenderer = player.Interactions.CurrentPickup.GetComponent<MeshRenderer>();
                    _pickupRenderer.enabled = false;
                }
                
                if (player.Interactions.Bottle != null) {
                    _spawnedBottle = Object.Instantiate(player.Interactions.Bottle);
                    _spawnedBottle.transform.SetParent(player.Interactions.RightHand);
                    _spawnedBottle.transform.position = player.Interactions.RightHand.position;
                    _spawnedBottle.transform.rotation = player.Interactions.RightHand.rotation;
                    // After copying the hand's position and rotation, turns the bottle half a turn
                    // about its local Z axis.
                    _spawnedBottle.transform.Rotate(0, 0, 180);
                } else {
                    Debug.LogWarning("SunCreamBottle modal not in resources");
                }
                
                // Interactions.Interactable must be set before this state starts; the next line
                // then keeps only the yaw so the player stays upright.
                player.gameObject.transform.rotation = Quaternion.LookRotation((player.Interactions.Interactable.gameObject.transform.position - player.gameObject.transform.position).normalized);
                player.gameObject.transform.localEulerAngles = new Vector3(0, player.gameObject.transform.localEulerAngles.y, 0);
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            var player = animator.GetComponent<Player>();
            if (player != null) {
                player.PlayerState.SetMouseRotationStopped(false);
                player.PlayerState.SetMovementStopped(false);
                // Each restore step is guarded because enter may have skipped hiding the pickup or
                // spawning the bottle.
                if (_pickupRenderer != null)
                {
                    _pickupRenderer.enabled = true;
                }
                if (_spawnedBottle != null)
                {
                    Destroy(_spawnedBottle);
                }
                MonoSingleton<PlayerAnimationEventManager>.Instance.FirePlayerStoppedUsingInteractableEvent(player, player.Interactions.Interactable);
            }
        }
    }
}
