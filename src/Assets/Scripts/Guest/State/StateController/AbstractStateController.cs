/*
 * Runs a guest's behaviour as a chain of state coroutines. OverrideCurrentState stops the running
 * coroutine where allowed, starts the new state's Perform on the guest, fires a switch event and
 * mirrors the state onto the guest. States call StateFinished when done. It takes their suggested
 * next state or picks one: burning guests walk, tutorial guests follow their sequence, and others
 * get a weighted random pick from the scene config. _currentCoroutine holds the running enumerator
 * so that it can be stopped later.
 */
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Guest.State.States;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Log = PoolPartyPanic.Assets.Scripts.Utils.Log;
using Random = UnityEngine.Random;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.StateController
{
    public abstract class AbstractStateController : IGuestStateController
    {
        private readonly Guest _guest;
        private IEnumerator _currentCoroutine;

        protected AbstractStateController(Guest guest)
        {
            _guest = guest;
        }

        public IGuestState CurrentState { get; private set; }

        /// <summary>
        /// A burning guest always gets WalkingState, whatever is requested. Values with no case,
        /// such as KnockBack, log an error and fall back to Idle.
        /// </summary>
        protected IGuestState ChooseState(GuestStates state)
        {
            if (_guest.IsOnFire) return new WalkingState();
            switch (state)
            {
                case GuestStates.Idle:
                    return new IdleState();
                case GuestStates.Swimming:
                    return new SwimmingState();
                case GuestStates.RestingOnChair:
                    return new RestingOnSunbedState(false);
                case GuestStates.Walking:
                    return new WalkingState();
                case GuestStates.UsingSlide:
                    return new UseSlideState();
                default:
                    Log.Error(Log.Regards.Development, "Missing switch case: {0}", state);
                    return new IdleState();
            }
        }

        protected virtual GuestStates PickRandomState()
        {
            // Tutorial guests that are not burning and still have entries in their sequence skip
            // the random roll.
            if (_guest.IsTutorialGuest && !_guest.IsOnFire && _guest.Sequence.Length > 0) return States.Tutorial.TutorialState.NextInSequence(_guest);
            var total = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceIdle
                        + MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceSwimming
                        + MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceWandering
                        + MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States
                            .ChanceRestingOnChair
                        + MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceUseSlide;

            // The picked index is cast directly to GuestStates, so this array's order must match
            // the enum's numeric values. The total above is the same in any order.
            var chances = new[]
            {
                MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceIdle,
                MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceSwimming,
                MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceRestingOnChair,
                MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceWandering,
                MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceUseSlide
            };

            // The roll lies between 0 and the sum of all chances, and
            // Calculator.ChooseWeightedIndex maps it to an index into the chances.
            var roll = Random.Range(0f, total);
            var choiceIndex = Calculator.ChooseWeightedIndex(roll, chances);
            return (GuestStates)choiceIndex;
        }

        /// <summary>
        /// A guest resting on a chair with a running coroutine cannot be knocked back, and a
        /// knocked-back guest cannot be sent to a chair. In both cases the current state is
        /// returned unchanged, with no event fired.
        /// </summary>
        public IGuestState OverrideCurrentState(IGuestState newState)
        {
            // Guest cannot be interuppted while doing these things...
            if ((_currentCoroutine != null && CurrentState.GetState().Equals(GuestStates.RestingOnChair) &&
                 newState.GetState().Equals(GuestStates.KnockBack)) ||
                (newState.GetState().Equals(GuestStates.RestingOnChair) &&
                 CurrentState.GetState().Equals(GuestStates.KnockBack)))
            {
                return CurrentState;
            }

            // Overriding state which didn't finished yet... Stopping it...
            if (_currentCoroutine != null && !newState.GetState().Equals(GuestStates.Swimming) &&
                !CurrentState.GetState().Equals(GuestStates.KnockBack))
            {
                // The old coroutine keeps running when the new state is Swimming or the current
                // state is KnockBack, so two state coroutines then run together.
                _guest.StopCoroutine(_currentCoroutine);
            }

            // Setting & Starting the state...
            CurrentState = newState;
            // Calling Perform here creates the state's enumerator, and starting it on the guest
            // ties its lifetime to that MonoBehaviour.
            _currentCoroutine = newState.Perform(_guest);
            _guest.StartCoroutine(_currentCoroutine);

            // Informing listeners about guest switching the state...
            MonoSingleton<GuestEventManager>.Instance.FireGuestSwitchStateEvent(_guest, newState.GetState());

            _guest.CurrentGuestState = CurrentState.GetState();
            // Whether the agent is on the nav mesh is captured only at state switches.
            _guest.GuestIsOnNavMesh = _guest.Agent.isOnNavMesh;
            return CurrentState;
        }

        /// <summary>
        /// A preferred state is applied as given, bypassing ChooseState, so the burning-guest rule
        /// does not apply to it.
        /// </summary>
        public void StateFinished(IGuestState callerState, IGuestState preferredNextState = null)
        {
            if (preferredNextState != null)
                OverrideCurrentState(preferredNextState);
            else
                OverrideCurrentState(ChooseState(PickRandomState()));
        }
    }
}
