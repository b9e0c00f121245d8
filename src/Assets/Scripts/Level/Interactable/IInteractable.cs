using System;

namespace PoolPartyPanic.Assets.Scripts.Level.Interactable
{
    /// <summary>
    /// Something the player can interact with
    /// </summary>
    public interface IInteractable
    {
        void Interact(Action action, bool physical = false);

        AbstractInteractable.InteractableType GetInteractableType();
    }
}
