/*
 * Sets a guest on fire. It counts the guest as burning once, reports the on-fire satisfaction,
 * records the ignition time, scales the agent speed, clears the lying and standing animation
 * flags, and shows the fire face and particles. After half a second it hands control to a
 * WalkingState.
 */
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
    public class OnfireState : IGuestState
    {
        public IEnumerator Perform(Guest guest)
        {
            try
            {
                // The flag guard keeps the burned counter from rising twice if an already burning
                // guest re-enters this state.
                if (!guest.IsOnFire)
                {
                    guest.IsOnFire = true;
                    MonoSingleton<GuestManager>.Instance.BurnedGuestCounter++;
                }

                MonoSingleton<GuestEventManager>.Instance
                    .FireGuestGetsSatisfiedEvent(guest,
                        MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.OnFire);
                guest.HeatController.TimeStartOnFire = Time.time;
                // The multiplier applies to the current speed, so each re-entry compounds it:
                // speed 4 with multiplier 1.5 becomes 6, then 9. OffFireState resets it.
                guest.Agent.speed *= MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.MovementConfig
                    .BurningGuestSpeedMultiplier;
                guest.Animator.SetBool("GaatLiggen", false);
                guest.Animator.SetBool("GaatStaan", false);
                guest.ChangeFace(guest.FireFace);
                guest.FireParticleSystem.Play();
            }
            catch (System.NullReferenceException)
            {
                Log.Warn(Log.Regards.Design, "FireParticleSystem in the {0} is null", guest);
            }
            guest.Agent.autoTraverseOffMeshLink = false;
            yield return new WaitForSeconds(.5f);
            guest.StateController.StateFinished(this,new WalkingState());
        }
        
        public GuestStates GetState()
        {
            return GuestStates.OnFire;
        }
    }
}
