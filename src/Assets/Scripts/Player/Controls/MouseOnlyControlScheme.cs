/*
 * Mouse-only control scheme that works out on each call what the cursor is over and acts on it.
 * Checks run in a fixed order: whistle target, walking distance, pickupable, interactable, then
 * the free action. The whistle, pickupable and interactable checks return early when they match,
 * but the walking check does not, so the player can walk while still hovering an object. Cursor
 * images come from the scene's MouseSpritesConfig, and _justPickedUp ties a right-click pick-up to
 * the rest of that right-button hold.
 */
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
using PoolPartyPanic.Assets.Scripts.Player.Config;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.Controls
{
    public class MouseOnlyControlScheme : IControlStrategy
    {
        private readonly MouseSpritesConfig _config;
        /// <summary>
        /// Set by the right press that picks something up and cleared on right release, so holding
        /// on after that press does not call PickUpPickUp again each frame.
        /// </summary>
        private bool _justPickedUp;
        /// <summary>
        /// These are display names only; there is no alarm binding, so Alarm is the empty string
        /// and the whistle is reached by hovering.
        /// </summary>
        private readonly KeyBindings _keys = new KeyBindings("Left Mouse", "Left Mouse", "Right Mouse");

        public MouseOnlyControlScheme()
        {
            // Reads the scene's config once at construction, so the SceneManager singleton and its
            // current scene info must already exist.
            _config = Utils.MonoSingleton<Manager.SceneManager>.Instance.CurrentSceneInfo.PlayerConfig.MouseConfig;
        }
    
        public void CheckForInput(Player player)
        {
            // Release checks run before any early return, so letting go of a button resets state
            // even while the whistle target is hovered.
            if (Input.GetMouseButtonUp(0)) // left mouse 
            {
                player.Interactions.ResetAction();
            }

            if (Input.GetMouseButtonUp(1))
            {
                _justPickedUp = false;
            }
            
            // Check if mouse is hovering player
            var mousePosition = Input.mousePosition;
            var mouseRay = Camera.main.ScreenPointToRay(mousePosition);
            
            // Check mouse on main player
            if (CheckMouseOnPlayer(player, mouseRay)) {
                return;
            }
            
            // Sets the towel cursor, or the held pickup's cursor; the walk check that follows then
            // moves or stops the player and may replace it with the walk cursor.
            UpdateCursor(player);
            
            // Start moving
            CheckMouseOutsideActionToolRadius(player, mouseRay);
            
            // Check mouse on pick-up bucket
            if (CheckMouseOnPickupable(player, mouseRay))
            {
                return;
            }
            
            // Check mouse on interactable
            if (CheckMouseOnInteractable(player, mouseRay))
            {
                return;
            }

            // Since && binds tighter than ||, holding left repeats the action only while carrying
            // a pickup; otherwise only the press frame acts.
            if (Input.GetMouseButton(0) && player.Interactions.IsHoldingPickUp() || 
                Input.GetMouseButtonDown(0))
            {
                player.Interactions.Action();
            }

            // Holding right while carrying a pickup calls PickUpPickUp each frame, unless this
            // press is the one that picked it up.
            if (Input.GetMouseButton(1) && player.Interactions.IsHoldingPickUp() && !_justPickedUp)
            {
                player.Interactions.PickUpPickUp();
            }
        }

        private bool CheckMouseOnInteractable(Player player, Ray mouseRay)
        {
            RaycastHit hit;
            
            if (Physics.Raycast(mouseRay, out hit, 200, 1 << LayerMask.NameToLayer("Interactable")))
            {
                var interactable = hit.collider.gameObject.GetComponent<AbstractInteractable>();
                if (interactable == null)
                {
                    Log.Warn(Log.Regards.Development, "Raycast hit the interactable layer, tried to convert the object but seems to be null! Object was a {0}", hit.collider.tag);
                    return true; // We hit something on the interactable layer, but the GetComponent call failed. Don't hit the ground and move
                }

                // Only interactables strictly closer than MaxRangeToInteract count; with 6, one 7
                // units away returns false and lets the free action run.
                if (Utils.MonoSingleton<Manager.SceneManager>.Instance.CurrentSceneInfo.PlayerConfig.MaxRangeToInteract >
                    Vector3.Distance(player.transform.position, interactable.transform.position))
                {
                    // Only Parasol and Sunbed set the cursor and Interactions.Interactable; other
                    // types leave the earlier Interactable, which the click below still uses.
                    switch (interactable.GetInteractableType())
                    {
                        case AbstractInteractable.InteractableType.Parasol:
                            SetCursor(_config.ParasolSprite);
                            player.Interactions.Interactable = interactable;
                            break;
                        case AbstractInteractable.InteractableType.Sunbed:
                            SetCursor(_config.SunscreenSprite);
                            player.Interactions.Interactable = interactable;
                            break;
                    }
                    // Holding left calls Interact on every frame the interactable stays hovered in
                    // range.
                    if (Input.GetMouseButton(0))
                    {
                        player.Interactions.Interact();
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        private bool CheckMouseOnPickupable(Player player, Ray mouseRay)
        {
            RaycastHit hit;

            if (Physics.Raycast(mouseRay, out hit, 200, 1 << LayerMask.NameToLayer("Pickupable")))
            {
                // The component is looked up on the hit collider's parent, so pickup colliders sit
                // on a child of the pickup object.
                var pickuppable = hit.collider.gameObject.transform.parent.GetComponent<AbstractPickupable>();
                if (pickuppable == null)
                {
                    Log.Warn(Log.Regards.Design, "Raycast hit the pickupable layer, tried to convert the object but seems to be null! Object was a {0}", hit.collider.tag);
                    return true; // We hit something on the pickupable layer, but the GetComponent call failed. Don't hit the ground and move
                }
                // The hovered pickup is stored even without a click, so hovering alone changes
                // PickupablePickUp.
                player.Interactions.PickupablePickUp = pickuppable;
                
                switch (pickuppable.GetPickupableType())
                {
                    case AbstractPickupable.PickupableType.IceBucket:
                        SetCursor(_config.IceSprite);
                        break;
                    case AbstractPickupable.PickupableType.FireExtinghuiser:
                        SetCursor(_config.ExtinguisherSprite);
                        break;
                    case AbstractPickupable.PickupableType.SuperSoaker:
                        SetCursor(_config.SuperSoakerSprite);
                        break;
                }
                // Only the press frame picks up; the flag keeps the held-button check in
                // CheckForInput quiet for the rest of this press.
                if (Input.GetMouseButtonDown(1))
                {
                    _justPickedUp = true;
                    player.Interactions.PickUpPickUp();
                }
                
                return true;
            }
            return false;
        }

        private void UpdateCursor(Player player)
        {
            // Towel is the default cursor; it is replaced when a pickup is held, and again by
            // later hover checks in the same call.
            SetCursor(_config.TowelSprite);
            if (!player.Interactions.IsHoldingPickUp())
            {
                return;
            }
            
            // Pickup types not listed keep the towel cursor.
            switch (player.Interactions.CurrentPickup.GetPickupableType())
            {
                case AbstractPickupable.PickupableType.IceBucket:
                    SetCursor(_config.IceSprite);
                    break;
                case AbstractPickupable.PickupableType.SuperSoaker:
                    SetCursor(_config.SuperSoakerSprite);
                    break;
                case AbstractPickupable.PickupableType.FireExtinghuiser:
                    SetCursor(_config.ExtinguisherSprite);
                    break;
            }
        }

        private bool CheckMouseOnPlayer(Player player, Ray mouseRay)
        {
            RaycastHit hit;
            // The ray tests the Whistle layer rather than the player itself; holding left calls
            // Alarm on every frame it stays hovered.
            var mouseHit = Physics.Raycast(mouseRay, out hit, 200, ( LayerMask.GetMask("Whistle")));
            if (mouseHit)
            {
                SetCursor(_config.WistleSprite);
                if (Input.GetMouseButton(0))
                {
                    player.Interactions.Alarm();
                }

                return true;
            }
            return false;
        }

        private bool CheckMouseOutsideActionToolRadius(Player player, Ray mouseRay)
        {
            RaycastHit hit;
            var mouseHit = Physics.Raycast(mouseRay, out hit, 200, LayerMask.GetMask("Ground"));
            // hit keeps its default value when the ray misses, so the mouseHit test below stops a
            // miss from causing a walk.
            var distance = Vector3.Distance(player.transform.position, hit.point);
            // With ActionToolRadius 5, a ground point 8 units away walks with the walk cursor,
            // while one 3 units away stops the player so a click can act instead.
            if (mouseHit && distance > Utils.MonoSingleton<Manager.SceneManager>.Instance.CurrentSceneInfo.PlayerConfig.MouseConfig.ActionToolRadius)
            {
                SetCursor(_config.WalkSprite);
                player.Move();
                return true;
            }

            player.StopMoving();
            return false;
        }

        private void SetCursor(Texture2D sprite)
        {
            // The hotspot is the texture centre, so a 32×32 sprite clicks at (16, 16).
            Cursor.SetCursor(sprite, new Vector2(sprite.width/2f,sprite.height/2f), CursorMode.Auto);
        }

        public KeyBindings GetKeys()
        {
            return _keys;
        }
    }
}
