/*
 * Keyboard-and-mouse control scheme, polled with the player on each call: holding the left mouse
 * button with the cursor off the player walks, and A, E, Space and W trigger action, interact,
 * pickup and alarm. Releasing A resets the action.
 */
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.Controls
{
    public class KeyboardControlScheme : IControlStrategy
    {
        private readonly KeyBindings _keys = new KeyBindings("A", "E", "Space", "W");

        public KeyboardControlScheme()
        {
        }
        
        public void CheckForInput(Player player)
        {
            // Check if mouse is hovering player
            var mousePosition = Input.mousePosition;
            var mouseRay = Camera.main.ScreenPointToRay(mousePosition);
            
            RaycastHit hit;

            // Walking needs the left button held while the cursor ray, up to 200 units, misses the
            // Player layer; otherwise the player stops.
            if (!( Physics.Raycast (mouseRay, out hit, 200, LayerMask.GetMask ("Player")) ) && 
                Input.GetMouseButton(0))
            {
                player.Move();
            }
            else
            {
                player.StopMoving();
            }

            // Since && binds tighter than ||, holding A repeats the action only while no pickup is
            // set; with one set, only the press frame fires.
            if ( Input.GetKey(KeyCode.A) && player.Interactions.PickupablePickUp == null  || 
                 Input.GetKeyDown(KeyCode.A) )
            {
                player.Interactions.Action();
            }

            if (Input.GetKeyDown(KeyCode.E))
            {
                player.Interactions.Interact();
            }

            if (Input.GetKeyDown(KeyCode.Space))
            {
                player.Interactions.PickUpPickUp();
            }

            if (Input.GetKeyDown(KeyCode.W)) {
                player.Interactions.Alarm();
            }

            if (Input.GetKeyUp(KeyCode.A))
            {
                player.Interactions.ResetAction();
            }
        }

        public KeyBindings GetKeys()
        {
            return _keys;
        }
    }
}
