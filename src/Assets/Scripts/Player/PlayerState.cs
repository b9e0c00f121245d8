/*
 * Tracks the player's movement state each frame: whether it stands on ground, whether the ground
 * below is a pool, which surface it is on and whether it is swimming, plus flags that block
 * movement and mouse rotation. Update casts downward against the Ground layer and reads the hit
 * object's tag. Pool enter and exit events from the player event manager also set IsSwimming, and
 * the end of a pick-up animation lifts both movement locks. The constructor subscribes to these
 * events and Destroy removes the handlers, checking each manager first.
 */
using PoolPartyPanic.Assets.Scripts.Interfaces;
using PoolPartyPanic.Assets.Scripts.Level;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player
{
    [System.Serializable]
    public class PlayerState : IDestroyable
    {
        private readonly Player _player;
        private Vector3 _currentPoolWaterPosition;

        public PlayerState(Player player)
        {
            _player = player;

            MonoSingleton<PlayerEventManager>.Instance.PlayerEnteredPoolEvent += OnPlayerEnteredPoolEvent;
            MonoSingleton<PlayerEventManager>.Instance.PlayerExitedPoolEvent += OnPlayerExitedPoolEvent;
            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStoppedPickingUpPickupEvent	+= OnPlayerStoppedPickingUpPickupEvent;
        }

        /// <summary>
        /// This determines whether or not the player should be able to rotate
        /// </summary>
        public bool MouseRotationStopped { get; private set; }

        /// <summary>
        /// This determines whether or not the player should be able to move
        /// </summary>
        public bool MovementStopped { get; private set; }

        /// <summary>
        /// If the player is currently swimming
        /// </summary>
        public bool IsSwimming { get; private set; }

        public bool IsGrounded { get; private set; }
        public bool IsAbovePool { get; private set; }
        public bool IsOnSlide { get; set; }

        /// <summary>
        /// This gets the current ground type that player is on
        /// </summary>
        public GroundType Ground_Type { get; private set; }

        public void Update()
        {
            // A sphere of radius 0.25 is cast straight down from 0.3 above the player for up to 1
            // unit; a hit on the Ground layer counts as grounded.
            Vector3 startPosition = _player.gameObject.transform.position + new Vector3(0, 0.3f, 0);
            Vector3 endPosition = _player.gameObject.transform.position - new Vector3(0, 0.25f, 0);

            var ray = new Ray(startPosition, endPosition - startPosition);
            // The mask is the single bit for the layer named Ground, so only colliders on that
            // layer count.
            IsGrounded = Physics.SphereCast(ray, 0.25f, 1f, (1 << LayerMask.NameToLayer("Ground")));

            RaycastHit hit;

            // A line from 0.5 above to 50 below finds the ground under the player, even far down,
            // for IsAbovePool and the surface type.
            Vector3 theStart = _player.gameObject.transform.position + new Vector3(0, 0.5f, 0);
            Vector3 theEnd = _player.gameObject.transform.position - new Vector3(0, 50, 0);

            if (Physics.Linecast(theStart, theEnd, out hit, (1 << LayerMask.NameToLayer("Ground"))))
            {
                IsAbovePool = (hit.transform.CompareTag("Pool"));

                // On a slide, the surface type and swimming flag keep their last values; tags
                // other than the five listed leave them unchanged as well.
                if (!IsOnSlide)
                {
                    switch (hit.transform.tag)
                    {
                        case "Stone":
                            Ground_Type = GroundType.Stone;
                            break;
                        case "Grass":
                            Ground_Type = GroundType.Grass;
                            break;
                        // Pool stairs end swimming and the pool surface starts it, alongside the
                        // enter and exit events.
                        case "PoolStairs":
                            Ground_Type = GroundType.PoolStairs;
                            IsSwimming = false;
                            break;
                        case "Pool":
                            Ground_Type = GroundType.Pool;
                            IsSwimming = true;
                            break;
                        case "Sand":
                            Ground_Type = GroundType.Sand;
                            break;
                    }
                }
            }
            else
            {
                // With nothing below, only IsAbovePool is cleared; the surface type keeps its last
                // value.
                IsAbovePool = false;
            }
        }

        /// <summary>
        /// Call this method to stop the movement of the player
        /// </summary>
        /// <param name="shouldBeStopped"></param>
        public void SetMovementStopped(bool shouldBeStopped)
        {
            MovementStopped = shouldBeStopped;
        }

        /// <summary>
        /// Call this method to stop the rotation of the player
        /// </summary>
        /// <param name="shouldBeStopped"></param>
        public void SetMouseRotationStopped(bool shouldBeStopped)
        {
            MouseRotationStopped = shouldBeStopped;
        }

        /// <summary>
        /// Handles a player entering a pool
        /// </summary>
        private void OnPlayerEnteredPoolEvent(Player player, Level.Interactable.Pool.Pool pool)
        {
            IsSwimming = true;
            _currentPoolWaterPosition = pool.gameObject.transform.position;
        }

        /// <summary>
        /// Handles a player exiting a pool
        /// </summary>
        private void OnPlayerExitedPoolEvent(Player player, Level.Interactable.Pool.Pool pool)
        {
            IsSwimming = false;
            _currentPoolWaterPosition = new Vector3(-100, -100, -100);
        }

        private void OnPlayerStoppedPickingUpPickupEvent(Player player, Level.Pickupable.AbstractPickupable pickup)
        {
            // Releases both locks when a pick-up animation ends; SetMovementStopped and
            // SetMouseRotationStopped are the other way to change them.
            MouseRotationStopped = false;
            MovementStopped = false;
        }

        #region Destroy

        public void Destroy()
        {
            // Each manager is checked with SingletonIsNull before its handlers are removed, since
            // it may already be gone.
            if (!MonoSingleton<PlayerEventManager>.SingletonIsNull())
            {
                MonoSingleton<PlayerEventManager>.Instance.PlayerEnteredPoolEvent -= OnPlayerEnteredPoolEvent;
                MonoSingleton<PlayerEventManager>.Instance.PlayerExitedPoolEvent -= OnPlayerExitedPoolEvent;
            }
            if (!MonoSingleton<PlayerAnimationEventManager>.SingletonIsNull())
            {
                MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStoppedPickingUpPickupEvent -= OnPlayerStoppedPickingUpPickupEvent;
            }
        }

        #endregion
    }
}
