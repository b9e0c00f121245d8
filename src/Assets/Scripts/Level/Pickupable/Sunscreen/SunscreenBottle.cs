/*
 * Sunscreen pickup held in the left hand that, when used at a sunbed, applies sunscreen to the
 * guest on it. PickUp caches the player, which Use and CanBeUsed then read, so both need PickUp to
 * have run first.
 */
using System;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable.Sunscreen
{
    public class SunscreenBottle : AbstractPickupable
    {
        /// <summary>
        /// Inspector slider limited to 0 to 1; it is passed to ApplySunscreen together with
        /// Secondsprotected.
        /// </summary>
        [Range(0f, 1f)] public float PrecentBlockedBySunscreen = 0.5f;
        public int Secondsprotected = 10;

        private Player.Player _player;
        
        protected override void Start()
        {
            base.Start();
        }


        public override void PickUp()
        {
            _player = MonoSingleton<GameManager>.Instance.Player;
            if (_player == null) return;
            if (_player.Interactions != null && _player.Interactions.LeftHand == null)
                return;

            if (_player.Interactions != null)
            {
                // Copying the hand's world pose before parenting places the bottle exactly at the
                // hand.
                transform.rotation = _player.Interactions.LeftHand.rotation;
                transform.position = _player.Interactions.LeftHand.position;
                transform.SetParent(_player.Interactions.LeftHand);
            }


            base.PickUp();
        }

        public override void StartUsing()
        {
            base.StartUsing();
            // Using the bottle applies the effect right away through Use.
            Use();
        }
        

        public override void Use()
        {
            AbstractInteractable interactable = _player.Interactions.Interactable;

            if (interactable != null)
            {
                try
                {
                    // A non-Sunbed interactable makes the cast throw, and the empty catch turns
                    // that into doing nothing.
                    Sunbed sunbed = (Sunbed)interactable;
                    // The effect goes through the callback handed to Sunbed.Interact and is
                    // skipped when the sunbed has no guest.
                    sunbed.Interact(() =>
                    {
                        if (sunbed.Guest != null)
                            sunbed.Guest.GuestInteractionHandler.ApplySunscreen(PrecentBlockedBySunscreen,
                                Secondsprotected);
                    });
                }
                catch (InvalidCastException)
                {
                }
            }
        }

        public override float GetVolume() => 100.0f;

        public override PickupableType GetPickupableType()
        {
            return PickupableType.Sunscreen;
        }

        public override bool CanBeUsed()
        {
            // Usable only while the current interactable is a Sunbed, which is the only case Use
            // acts on.
            return _player.Interactions.Interactable is Sunbed;
        }
    }
}
