using System;
using PoolPartyPanic.Assets.Scripts.Interfaces;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Interactable
{
    /// <summary>
    /// Base for everything the player can interact with. Subclasses report their kind via
    /// GetInteractableType and gate prompts via CanInteract.
    /// </summary>
    public abstract class AbstractInteractable : MonoBehaviour, IInteractable
    {
        public enum InteractableType
        {
            Parasol,
            Pool,
            Sunbed,
            Slide,
            Guest
        }

        /// <summary>
        /// Provides the default inplementation when interacting with an object. Use the <paramref name="action" /> parameter to perform a certain action for a specific object upon the interaction with <see cref="Player"/>.
        /// </summary>
        /// <param name="action">The action which is to be performed, the reference to the owner of this object is already passed through for your convinience to minimize the chance of you having to search for these objects.</param>
        /// <param name="physical">Defines whether or not the method should be executed in the <code>FixedUpdate</code>. Please note that certain actions should only be executed in the <code>Update</code> method, and thus, this method should be used for them.</param>
        public abstract void Interact(Action action, bool physical = false);

        /// <summary>
        /// When inheriting from <see cref="AbstractInteractable"/> you should implement this method. If for instance the value returned is <see langword="false"/>, then it too shall initiate all UI to be hidden for this object.
        /// </summary>
        /// <returns>True when the interaction is available, false otherwise</returns>
        public abstract bool CanInteract();

        /// <summary>
        /// Abstract trigger handlers force every subclass to handle enter and exit, which Unity
        /// calls by message name.
        /// </summary>
        protected abstract void OnTriggerEnter(Collider other);

        protected abstract void OnTriggerExit(Collider other);

        /// <summary>
        /// Lets callers branch on the kind of interactable without type checks.
        /// </summary>
        public abstract InteractableType GetInteractableType();
    }
}
