/*
 * Ends a guest's burning. It lowers the global burned-guest count, reports the extinguished
 * satisfaction, restores normal speed, face and off-mesh-link traversal, and stops the fire and
 * smoke effects. After half a second it waits for the agent to be enabled, then finishes with no
 * follow-up state.
 */
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
    public class OffFireState : IGuestState
    {
        public IEnumerator Perform(Guest guest)
        {
            try
            {
                // Pairs with the increment in OnfireState, which happens only when a guest first
                // catches fire.
                MonoSingleton<GuestManager>.Instance.BurnedGuestCounter--;
                MonoSingleton<GuestEventManager>.Instance
                    .FireGuestGetsSatisfiedEvent(guest,
                        MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.Extinghuised);
                guest.Agent.autoTraverseOffMeshLink = true;
                guest.HeatController.HeatLevel = 99;
                guest.Agent.speed = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.MovementConfig.GuestSpeed;
                guest.ChangeFace(guest.DefaultFace);
                guest.FireParticleSystem.Clear();
                guest.FireParticleSystem.Stop();
                guest.SmokeLightParticleSystem.Clear();
                guest.SmokeLightParticleSystem.Stop();
                guest.SmokeHeavyParticleSystem.Clear();
                guest.SmokeHeavyParticleSystem.Stop();
            }
            catch
            {
                // Any exception in the block lands here, so every step after the failing one is
                // skipped, not only the particle calls.
                Log.Warn(Log.Regards.Design, "ParticleSystem in the {0} is null", guest);
            }

            yield return new WaitForSeconds(.5f);

            yield return new WaitUntil(() => guest.Agent.enabled);
            
            guest.StateController.StateFinished(this, null);
        }

        public GuestStates GetState()
        {
            return GuestStates.FireOut;
        }
    }
}
