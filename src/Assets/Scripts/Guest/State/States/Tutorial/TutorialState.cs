using System;
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States.Tutorial
{
    /// <summary>
    /// Start of a tutorial guest: it enters the park as every guest does, and from then on the state controller
    /// takes the guest's next state from its <see cref="Guest.Sequence"/> instead of picking one at random
    /// </summary>
    public class TutorialState : IGuestState
    {
        public IEnumerator Perform(Guest guest)
        {
            TutorialStates[] steps = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.TutorialSequence;
            GuestStates[] sequence = new GuestStates[steps.Length];

            for (int i = 0; i < steps.Length; i++)
            {
                sequence[i] = ToGuestState(steps[i]);
            }

            guest.Sequence = sequence;
            guest.IsTutorialGuest = true;

            return new EnterParkState().Perform(guest);
        }

        /// <summary>
        /// Takes the next state off the guest's tutorial sequence
        /// </summary>
        public static GuestStates NextInSequence(Guest guest)
        {
            GuestStates next = guest.Sequence[0];

            GuestStates[] rest = new GuestStates[guest.Sequence.Length - 1];
            Array.Copy(guest.Sequence, 1, rest, 0, rest.Length);
            guest.Sequence = rest;

            return next;
        }

        private static GuestStates ToGuestState(TutorialStates step)
        {
            switch (step)
            {
                case TutorialStates.Idle:
                    return GuestStates.Idle;
                case TutorialStates.Swimming:
                    return GuestStates.Swimming;
                case TutorialStates.RestingOnChair:
                    return GuestStates.RestingOnChair;
                case TutorialStates.Walking:
                    return GuestStates.Walking;
                case TutorialStates.UsingSlide:
                    return GuestStates.UsingSlide;
                default:
                    Log.Error(Log.Regards.Development, "Missing switch case: {0}", step);
                    return GuestStates.Walking;
            }
        }

        public GuestStates GetState()
        {
            return GuestStates.EnterPark;
        }
    }
}
