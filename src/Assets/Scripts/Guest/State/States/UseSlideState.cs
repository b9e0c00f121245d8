/*
 * Sends a guest down the nearest slide. A guest more than 4 units away first walks there through a
 * WalkingTowardsState that re-enters a fresh UseSlideState. Near the slide, Perform disables the
 * agent, announces the entry and has the slide run DoSlide on the guest. It then waits until
 * IsOnSlide is false and the agent is re-enabled before reporting satisfaction, the exit and a
 * finished state.
 */
using System.Collections;
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.AI;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
    public class UseSlideState : IGuestState
    {
        /// <summary>
        /// The wait in Perform reads this flag. Nothing in this class sets it, so the code running
        /// the slide must set and clear it.
        /// </summary>
        public bool IsOnSlide;
        public IEnumerator Perform(Guest guest)
        {
            // Select slide
            var slide = ChooseSlide(guest);
            if (slide == null)
            {
                // No slide found, go back to walking
                yield return new WaitUntil(() => guest.Agent.enabled);
                guest.StateController.OverrideCurrentState(new WalkingState());
                yield break;
            }

            if (Vector3.Distance(slide.transform.position, guest.transform.position) > 4)
            {
                IGuestState walkingTowards = new WalkingTowardsState(slide.transform.position, new UseSlideState());
                guest.StateController.OverrideCurrentState(walkingTowards);
                yield break;
            }
            // found slide
            guest.Agent.enabled = false;
            MonoSingleton<GuestEventManager>.Instance.FireGuestEnteredSlideEvent(guest, slide);
            slide.Interact(() => { slide.StartCoroutine(slide.DoSlide(guest.gameObject)); }, false);
            yield return new WaitUntil(() => !IsOnSlide && guest.Agent.enabled);
            MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(guest, MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.UsedSlide);
            MonoSingleton<GuestEventManager>.Instance.FireGuestExitedSlideEvent(guest, slide);
            guest.StateController.StateFinished(this, null);
        }

        private Slide ChooseSlide(Guest guest)
        {
            if (guest.Agent.isOnNavMesh)
            {
                guest.Agent.Resume();
            }

            var closestDistance = 0f;
            Slide closestSlide = null;
            var slides = MonoSingleton<SlideManager>.Instance.Slides;
            foreach (var slide in slides)
            {
                var distance = Vector3.Distance(guest.transform.position, slide.gameObject.transform.position);
                // A distance of 0 marks that no slide is picked yet. A later slide replaces the
                // current one only if it is strictly nearer.
                if (closestDistance <= distance && closestDistance != 0) continue;
                
                closestDistance = distance;
                closestSlide = slide;
            }

            return closestSlide;
        }
        public GuestStates GetState()
        {
            return GuestStates.UsingSlide;
        }
    }
}
