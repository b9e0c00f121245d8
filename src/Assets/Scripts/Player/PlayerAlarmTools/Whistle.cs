/*
 * Implements the whistle alarm. Use fires the alarm-tool event, plays its sound at the SFX volume
 * and taunts every guest on fire within Radius. It reports a multi-lure when more than one guest
 * was taunted. Stop halts the sound.
 */
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.PlayerAlarmTools
{
    public class Whistle : AbstractPlayerAlarmTool
    {
        public float Radius = 30f;
        public override void Use()
        {
            MonoSingleton<PlayerEventManager>.Instance.FirePlayerUsesAlarmToolEvent(Player, this);
            
            if (AudioSource != null)
            {
                AudioSource.volume = MonoSingleton<GameManager>.Instance.SfxVolume;
                AudioSource.Play();
            }

            List<Guest.Guest> tauntedGuests = new List<Guest.Guest>();


            // The sphere is centred on the whistle's own transform, and the bit mask keeps only
            // the Guest layer.
            Collider[] hitColliders = Physics.OverlapSphere(transform.position, Radius,
                1 << LayerMask.NameToLayer("Guest"));

            // With no colliders, Use returns after the event and sound have already run, so
            // nothing is taunted.
            if (hitColliders == null || hitColliders.Length <= 0)
                return;

            foreach (Collider hitColider in hitColliders)
            {
                Guest.Guest guest = hitColider.gameObject.GetComponent<Guest.Guest>();

                if (guest == null)
                    continue;

                if (!guest.IsOnFire)
                    continue;

                // A guest with several colliders inside the sphere is taunted only once.
                if (tauntedGuests.Contains(guest))
                    continue;

                guest.GuestInteractionHandler.GetTaunted(Player);
                tauntedGuests.Add(guest);
            }

            if (tauntedGuests.Count > 1)
            {
                MonoSingleton<PlayerEventManager>.Instance.FirePlayerLuredMultipleGuestsEvent(Player, tauntedGuests);
            }
        }

        public override void Stop()
        {
            if (AudioSource != null)
            {
                AudioSource.volume = MonoSingleton<GameManager>.Instance.SfxVolume;
                AudioSource.Stop();
            }
        }
    }
}
