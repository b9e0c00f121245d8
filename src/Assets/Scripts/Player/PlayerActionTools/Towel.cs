/*
 * Implements the towel slap. Use casts a fan of parallel line casts ahead of the player and
 * collects every distinct guest struck. It then plays a hit or miss sound, fires the action-tool
 * event and slaps each guest. Play only starts the towel animation.
 */
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.PlayerActionTools
{
    public class Towel : AbstractPlayerActionTool
    {
        public float Distance = 5f;
        public float Angle = 45f;
        public override void Use()
        {
            HashSet<Guest.Guest> hitGuests = new HashSet<Guest.Guest>();
            // Angle serves as the ray count: with the default 45, rays i = 0 to 44 are cast.
            for (int i = 0; i < Angle; i++)
            {
                var playerTransform = Player.transform;
                Vector3 rayOriginOffset = playerTransform.position;
                
                // Define the ray offset to target the knees of the guest
                Vector3 rayLocalOffset = playerTransform.TransformVector(new Vector3(Angle * 0.005f, -1f, 0f));
                
                // Each ray is shifted i * 0.01 along the player's local x and 0.1 back. Together
                // with the Angle * 0.005 = 0.225 shift subtracted above, the 45 rays run from
                // about -0.225 to +0.215 across the player's centre line.
                Vector3 rayIndividualOffset = playerTransform.TransformVector(new Vector3(i * 0.01f, 0f, -0.1f));
                
                // Calculate the ray origin with the vertical offset
                Vector3 rayOrigin = rayOriginOffset - rayLocalOffset + playerTransform.forward + rayIndividualOffset;
                
                // Calculate the ray target from the modified origin
                Vector3 rayTarget = rayOriginOffset - rayLocalOffset + playerTransform.forward * Distance + rayIndividualOffset;
                
                // Each line starts one unit ahead along forward, a unit vector, and ends Distance
                // units ahead, so with Distance 5 it spans 4 units.
                bool hitSomething = false;
                // Trigger colliders count as no hit; any other collider sets hitSomething, whether
                // or not it belongs to a guest.
                if (Physics.Linecast(rayOrigin, rayTarget, out RaycastHit hit) && !hit.collider.isTrigger)
                {
                    if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Guest"))
                    {
                        Guest.Guest guest = hit.collider.gameObject.GetComponent<Guest.Guest>();
                        if (guest != null)
                        {
                            // The HashSet keeps each guest once even when several rays strike it,
                            // so a guest is slapped once per swing.
                            hitGuests.Add(guest);
                        }
                    }

                    hitSomething = true;
                }

                if (MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.PlayerConfig.DrawDebugRays)
                {
                    Color rayColour = hitSomething ? Color.green : Color.red;
                    Debug.DrawLine(rayOrigin, rayTarget, rayColour, 2f);

                    if (hitSomething)
                    {
                        Debug.DrawLine(rayOrigin, hit.point, Color.red, 2f);
                    }
                }
            }

            // Sound plays only when the AudioSource exists and both clips are set; the miss clip
            // and its volume are chosen when no guest was hit.
            if (AudioSource != null
                && MonoSingleton<AudioManager>.Instance.AudioFiles.TowelHitSound.AudioClip != null
                && MonoSingleton<AudioManager>.Instance.AudioFiles.TowelMissSound.AudioClip != null)
            {
                float volumeMultiplier = hitGuests.Count == 0
                    ? MonoSingleton<AudioManager>.Instance.AudioFiles.TowelMissSound.VolumeMultiplier
                    : MonoSingleton<AudioManager>.Instance.AudioFiles.TowelHitSound.VolumeMultiplier;

                AudioClip clipToPlay = hitGuests.Count == 0
                    ? MonoSingleton<AudioManager>.Instance.AudioFiles.TowelMissSound.AudioClip
                    : MonoSingleton<AudioManager>.Instance.AudioFiles.TowelHitSound.AudioClip;

                AudioSource.PlayOneShot(clipToPlay, MonoSingleton<GameManager>.Instance.SfxVolume * volumeMultiplier);
            }

            // The action-tool event fires before any guest is slapped, and it fires on misses too.
            MonoSingleton<PlayerEventManager>.Instance.FirePlayerUsesActionToolEvent(Player, this);

            // The multi-slap event needs at least two distinct guests.
            if (hitGuests.Count > 1)
            {
                MonoSingleton<PlayerEventManager>.Instance.FirePlayerSlappedMultipleGuestsEvent(Player, new List<Guest.Guest>(hitGuests));
            }
            
            foreach (Guest.Guest guest in hitGuests)
            {
                guest.GuestInteractionHandler.GetSlapped(Player);
            }
        }

        public override void Play()
        {
            if (Animator != null)
            {
                // Plays the animation state directly by name; nothing happens when the tool has no
                // Animator.
                Animator.Play("TowelMovement");
            }
        }
    }
}
