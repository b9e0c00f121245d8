/*
 * Handles an interactable parasol that is either open or closed. At Start, and again in SwapMesh
 * after CurrentState changes, it sets the mesh, the optional mesh collider, the physics layer and
 * the material list from the state. While the parasol is closed, a player standing in its trigger
 * who has no interactable yet, and who is not using mouse-only controls, gets this parasol as
 * their interactable and sees an outline shader on the third material. Leaving the trigger
 * restores the saved shader and clears that assignment. Interact simply invokes the supplied
 * action, and CanInteract allows interaction only while closed.
 */
using System;
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Player.Controls;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Logger = PoolPartyPanic.Assets.Scripts.Utils.Log;

namespace PoolPartyPanic.Assets.Scripts.Level.Interactable
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    public class Parasol : AbstractInteractable
    {
        public enum ParasolState
        {
            Open,
            Closed
        }

        /// <summary>
        /// This is the starting state set in the inspector. Start and SwapMesh read it to choose
        /// the mesh, layer and materials.
        /// </summary>
        public ParasolState CurrentState;
        public float InteractionWaitTime = 2f;
        public Mesh ParasolOpen;
        public Mesh ParasolClosed;
        public Animator Animator { get; set; }
        public float LastTimeInteractedWith { get; set; }
        public AudioClip OpeningSound;
        public AudioClip ClosingSound;

        private MeshFilter _meshFilter;
        private MeshCollider _meshCollider;
        private Shader _saveShader;
        private MeshRenderer _meshRenderer;

        public AudioSource AudioSource { get; set; }

        public List<Material> parasolClosedMaterials;
        public List<Material> parasolOpenedMaterials;

        private void Start()
        {
            _meshRenderer = GetComponent<MeshRenderer>();

            _meshFilter = GetComponent<MeshFilter>();
            _meshFilter.mesh =
                CurrentState.Equals(ParasolState.Open)
                    ? ParasolOpen
                    : ParasolClosed;

            Animator = GetComponent<Animator>();

            _meshCollider = GetComponent<MeshCollider>();
            if (_meshCollider != null)
            {
                _meshCollider.sharedMesh =
                    CurrentState.Equals(ParasolState.Open)
                        ? ParasolOpen
                        : ParasolClosed;
            }

            // Open parasols go on the Default layer and closed ones on the Interactable layer,
            // with both layers looked up by name.
            gameObject.layer =
                CurrentState.Equals(ParasolState.Open)
                    ? LayerMask.NameToLayer("Default")
                    : LayerMask.NameToLayer("Interactable");

            // The materials are assigned before the shader is saved below, so the saved shader
            // comes from the material list for the starting state.
            SetMaterialOrder();

            AudioSource = GetComponent<AudioSource>();
            // This is the shader that is put back when the outline is removed. The renderer needs
            // at least three materials for index 2 to exist.
            _saveShader = GetComponent<Renderer>().materials[2].shader;
        }

        public override void Interact(Action action, bool isPhysical = false)
        {
            // isPhysical only produces a warning; the action always runs at once, inside this
            // call.
            if (isPhysical)
            {
                Logger.Warn(Logger.Regards.Development,
                    "{0} does not have a fixedupdate. Setting isPhysical does not work.",
                    this);
            }

            action.Invoke();
        }

        private void OnTriggerStay(Collider other)
        {
            // Only a closed parasol can be highlighted and assigned, so an open one ignores the
            // player.
            if (!other.CompareTag("Player") ||
                !CurrentState.Equals(ParasolState.Closed))
            {
                return;
            }

            Player.Player player = other.GetComponent<Player.Player>();
            if (player == null)
            {
                return;
            }

            // An interactable the player already holds is never replaced, so the first candidate
            // keeps the player until they leave its trigger.
            if (player.Interactions.Interactable != null)
                return;

            // With mouse-only controls, the parasol is neither outlined nor assigned here.
            if (MonoSingleton<GameManager>.Instance.CurrentControlSchemeInfo
                                          .ControlScheme !=
                ControlScheme.MouseOnly)
            {
                // Shader.Find returns null when the named shader is not available at runtime.
                GetComponent<Renderer>().materials[2].shader =
                    Shader.Find(
                        "Outlined/Silhouetted Bumped Diffuse Parasol");
                player.Interactions.Interactable = this;
            }
        }

        protected override void OnTriggerEnter(Collider other)
        {
            // Entering only fires the event; the interactable is assigned in OnTriggerStay, which
            // runs every physics step while the player stays inside.
            if (other.CompareTag("Player") && other.GetComponent<Player.Player>() != null)
            {
                MonoSingleton<Manager.Event.PlayerEventManager>.Instance.FirePlayerEntersInteractableTriggerEvent(other.GetComponent<Player.Player>(), this);
            }
        }

        protected override void OnTriggerExit(Collider other)
        {
            if (!other.CompareTag("Player"))
            {
                return;
            }

            Player.Player player =
                other.GetComponent<Player.Player>();
            if (player == null)
                return;

            // The leave event fires on every player exit, whether or not this parasol was assigned
            // to that player.
            MonoSingleton<Manager.Event.PlayerEventManager>.Instance.FirePlayerLeavesInteractableTriggerEvent(player, this);

            // The outline and the assignment are cleared only if this parasol is the player's
            // current interactable, so another object's assignment is left alone.
            if (player.Interactions.Interactable == this)
            {
                GetComponent<Renderer>().materials[2].shader =
                    _saveShader;
                player.Interactions.Interactable = null;
            }
        }

        /// <summary>
        /// Applies the already changed CurrentState to the collider, layer, mesh and materials. It
        /// then fires the animator's "MeshSwapped" trigger and removes the outline when the parasol
        /// is now open.
        /// </summary>
        private void SwapMesh()
        {
            if (_meshCollider != null)
            {
                _meshCollider.sharedMesh =
                    CurrentState.Equals(ParasolState.Open)
                        ? ParasolOpen
                        : ParasolClosed;
            }

            gameObject.layer =
                CurrentState.Equals(ParasolState.Open)
                    ? LayerMask.NameToLayer("Default")
                    : LayerMask.NameToLayer("Interactable");

            _meshFilter.mesh =
                CurrentState.Equals(ParasolState.Open)
                    ? ParasolOpen
                    : ParasolClosed;

            Animator.SetTrigger("MeshSwapped");
            // An opened parasol can no longer be interacted with, so its outline shader is
            // replaced by the saved one.
            if (CurrentState.Equals(ParasolState.Open))
            {
                GetComponent<Renderer>().materials[2].shader =
                    _saveShader;
            }

            SetMaterialOrder();
        }

        public override InteractableType GetInteractableType()
        {
            return InteractableType.Parasol;
        }

        public override bool CanInteract()
        {
            return CurrentState == ParasolState.Closed;
        }

        /// <summary>
        /// The material list is swapped only when both lists are assigned; otherwise the renderer
        /// keeps its current materials.
        /// </summary>
        private void SetMaterialOrder()
        {
            if (parasolOpenedMaterials != null &&
                parasolClosedMaterials != null)
            {
                _meshRenderer.materials =
                    CurrentState.Equals(
                        ParasolState.Open)
                        ? parasolOpenedMaterials.ToArray()
                        : parasolClosedMaterials.ToArray();
            }
        }
    }
}
