using PoolPartyPanic.Assets.Scripts.Annotations;
using PoolPartyPanic.Assets.Scripts.Guest.State;
using PoolPartyPanic.Assets.Scripts.Guest.State.States;
using PoolPartyPanic.Assets.Scripts.Guest.State.States.Tutorial;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;
using Random = UnityEngine.Random;

namespace PoolPartyPanic.Assets.Scripts.Guest
{
    [RequireComponent(typeof(AudioSource))]
    [RequireComponent(typeof(NavMeshAgent))]
    [RequireComponent(typeof(Rigidbody))]
    [RequireComponent(typeof(Animator))]
    public abstract class AbstractGuest : MonoBehaviour, IInteractable, IInteractor
    {
        [Header("Debug variables that show in the Editor and do nothing more..")]
        [CanBeNull]
        public GuestStates CurrentGuestState;

        public bool GuestIsOnNavMesh;

        [CanBeNull]
        public Transform MeshOffsetTransform;

        [CanBeNull]
        public ParticleSystem FireParticleSystem;

        [CanBeNull]
        public ParticleSystem StunParticleSystem;

        [CanBeNull]
        public ParticleSystem SmokeLightParticleSystem;


        [CanBeNull]
        public ParticleSystem SmokeHeavyParticleSystem;

        [CanBeNull]
        public List<Transform> RaycastHitTransforms;

        /// <summary>
        /// Actions wich were added in the Update function to be run as physical action in the next Fixed update ( eg. for knockback )
        /// </summary>
        protected List<Action> PhysicalActions;

        #region inits

        /// <inheritdoc />
        /// <summary>
        /// This is the first function to be called when the gameobject gets instantiate
        /// </summary>
        protected virtual void Start()
        {
            Animator = GetComponent<Animator>();
            Body = GetComponent<Rigidbody>();
            Agent = GetComponent<NavMeshAgent>();
            AudioSource = GetComponent<AudioSource>();

            Agent.speed = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.MovementConfig.GuestSpeed;

            if (FireParticleSystem == null || StunParticleSystem == null)
            {
                Log.Warn(Log.Regards.Design, "One or more particle systems missing in the guest");
            }

            PhysicalActions = new List<Action>();

            MonoSingleton<GameTimeEventManager>.Instance.DayEndedEvent += OnDayEndedEvent;

        }

        protected void OnDayEndedEvent()
        {
            try
            {
                Animator.speed = 0;
                Agent.speed = 0;
                Agent.enabled = false;
                Body.isKinematic = true;
                StopAllCoroutines();
            }
            catch(MissingReferenceException)
            { }
            catch
            {
                Log.Warn(Log.Regards.Development, "Disabling guest in {0} threw unkown error!", this);
            }
        }

        #endregion

        #region update

        /// <inheritdoc />
        /// <summary>
        /// Calls the Update Guest Script
        /// </summary>
        void Update()
        {
            if (MonoSingleton<GameManager>.Instance.Paused)
            {
                Animator.SetBool("isWalking", false);
                return;
            }

            Animator.SetBool("isSwimming", IsInWater);
            Animator.SetBool("isWalking", !IsInWater && Agent.velocity != Vector3.zero);
            UpdateGuest(IsInPark, AgentEnabledAndOnNavMesh());

        }

        /// <inheritdoc />
        /// <summary>
        /// Runs the physical actions that were queued during Update
        /// </summary>
        protected virtual void FixedUpdate()
        {
            if (PhysicalActions != null)
            {
                PhysicalActions.ForEach(action => { action(); });
                PhysicalActions.Clear();
            }
        }

        /// <summary>
        /// Called when the guest is on fire and in the water
        /// </summary>
        public void BurnToCrisp()
        {
            StopAllCoroutines();
            StateController.OverrideCurrentState(new BurnedToCrispState());
        }

        #endregion

        #region properties
        /// <summary>
        /// Navigation mesh agend when used as a component
        /// </summary>
        public NavMeshAgent Agent { get; set; }

        /// <summary>
        /// The body (RigidBody) of the guest
        /// </summary>
        public Rigidbody Body { get; set; }

        /// <summary>
        /// The  <see cref="Animator"/> of the guest ( See Unity Documentation )
        /// </summary>
        public Animator Animator { get; set; }

        /// <summary>
        /// The <see cref="AudioSource"/> component of the player ( See Unity Documentation)
        /// </summary>
        public AudioSource AudioSource { get; private set; }

        /// <summary>
        /// Is the guest on fire?
        /// </summary>
        public bool IsOnFire { get; set; }

        /// <summary>
        /// Is the guest inside the park? E.g past the gate and after his finished with any actions relaited to the "enter park" state (See <see cref="EnterParkState"/>)
        /// </summary>
        public bool IsInPark { get; set; }

        /// <summary>
        /// Is he inside the water?
        /// </summary>
        public bool IsInWater { get; set; }

        /// <summary>
        /// Does the guest has sunscreen on?
        /// </summary>
        public bool HasSunscreen { get; set; }

        /// <summary>
        /// Get the number of burning guests near the player
        /// </summary>
        public int BurningGuestsInRange { get; set; }

        /// <summary>
        /// The <see cref="GuestInteractionHandler"/> of the guest
        /// </summary>
        public GuestInteractionHandler GuestInteractionHandler { get; protected set; }

        /// <summary>
        /// The <see cref="State"/> controller of the guesst
        /// </summary>
        public State.StateController.AbstractStateController StateController { get; protected set; }

        /// <summary>
        /// The heat controller of the guest
        /// </summary>
        public GuestHeatController HeatController { get; protected set; }

        /// <summary>
        /// The path the guest is currently following
        /// </summary>
        public NavMeshPath Path { get; private set; }

        /// <summary>
        /// Has the guest found a completeable path?
        /// </summary>
        public bool HasFoundPath { get; private set; }

        /// <summary>
        /// The zone the guest is in
        /// </summary>
        public int Zone { get; set; }

        /// <summary>
        /// How often the guest has been at the zone
        /// </summary>
        public int TimesAtZone { get; set; }
        #endregion

        /// <summary>
        /// Teleports the <see cref="Object"/> to the closest <see cref="NavMesh"/>
        /// </summary>
        public void TeleportToClosestNavMesh()
        {
            NavMeshHit navMeshHit;

            if (NavMesh.SamplePosition(transform.position, out navMeshHit, 100f, NavMesh.AllAreas))
            {
                transform.position = navMeshHit.position;
            }
        }


        /// <summary>
        /// A Coroutine to search for a path
        /// </summary>
        /// <param name="caller">The state were the coroutine was started</param>
        /// <param name="navMeshAreaName">The name of the area to wich a path should be completeable</param>
        /// <returns></returns>
        public IEnumerator SearchForCompleteablePath(IGuestState caller, string navMeshAreaName)
        {
            var breakCounter = 0;
            HasFoundPath = false;

            while (!HasFoundPath)
            {
                var hit = Calculator.GetRandomPosition(this, NavMesh.GetAreaFromName(navMeshAreaName), transform.position);
                Path = new NavMeshPath();
                
                try
                {
                    if (!hit.hit || hit.position == Vector3.zero || !Agent.CalculatePath(hit.position, Path))
                    {
                        if(++breakCounter > 25)
                        {
                            StateController.StateFinished(caller, null);
                            break;
                        }
                        continue;
                    }
                }
                catch
                {
                    if (++breakCounter > 25)
                    {
                        StateController.StateFinished(caller, null);
                        break;
                    }
                    continue;
                }
                Agent.SetPath(Path);
                HasFoundPath = true;
            }

            yield break;
        }


        #region Interaction

        /// <inheritdoc />
        /// <summary>
        /// Called when the Player confirms the interaction with the guest
        /// </summary>
        public virtual void Interact(Action action, bool physical = false)
        {
            if (physical)
            {
                PhysicalActions.Add(action);
            }
            else
            {
                action();
            }

        }

        #region Check if is Agent can be set

        /// <summary>
        /// Checks if the agent has a valid position on the mesh and enables it, if not
        /// </summary>
        /// <returns></returns>
        protected bool AgentEnabledAndOnNavMesh()
        {

            NavMeshHit navMeshHit;

            if (!Agent.enabled && NavMesh.SamplePosition(transform.position, out navMeshHit, 500, NavMesh.AllAreas))
            {
                var addOnConditions = false;
                
                if (StateController.CurrentState != null)
                {
                    // Do not enable the Agent if the IGuest is laying down as the agent sadly modifies the position although setting position to zero
                    if (StateController.CurrentState.GetState().Equals(GuestStates.UsingSlide))
                    {
                        addOnConditions = ((UseSlideState)StateController.CurrentState).IsOnSlide;
                    }

                    // Check the guest is on water and it is not put out yet
                    addOnConditions = addOnConditions || StateController.CurrentState.GetState().Equals(GuestStates.FireOut);
                    addOnConditions = addOnConditions || StateController.CurrentState.GetState().Equals(GuestStates.KnockBack);
                    addOnConditions = addOnConditions || StateController.CurrentState.GetState().Equals(GuestStates.RestingOnChair);

                }
                // Check if the Object this Gameobject is transformed in ( when getting sliced, etc) isn't too far away from Walkable Network
                if (Vector3.Distance(transform.position, navMeshHit.position) < 3f && !addOnConditions)
                {
                    Agent.enabled = true;
                }
            }

            if (Agent.isOnOffMeshLink && IsOnFire)
            {
                Agent.enabled = false;
                Agent.enabled = true;
            }

           
            return Agent.isOnNavMesh && Agent.enabled;
        }
        #endregion


        #endregion

        #region Trigger Handling
        /// <summary>
        /// Checks the collistion with any other gameObject that is tagged "Guest" and is on fire
        /// </summary>
        public virtual void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Guest"))
            {
                var guest = other.GetComponent<AbstractGuest>();

                // If the guest is onfire then increase this guest's BurningGuestsInRange count.
                if (guest != null && guest.IsOnFire)
                {
                    ++BurningGuestsInRange;
                }
            }
            else if (other.CompareTag("Chair"))
            {
                if (Random.Range(0f, 100) > MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceRestingOnChair)
                    return;

                if (StateController.CurrentState.GetState() == GuestStates.RestingOnChair || IsOnFire)
                    return;
                var sunBed = other.gameObject.GetComponent<Sunbed>();

                if (sunBed != null)
                {
                    StateController.OverrideCurrentState(new RestingOnSunbedState(false));
                }

            }
        }

        /// <summary>
        /// Checks the collistion with any other gameObject that is tagged "Guest" and is on fire
        /// </summary>
        public virtual void OnTriggerStay(Collider other)
        {
            if (other.CompareTag("Guest"))
            {
                if (Vector3.Distance(other.gameObject.transform.position, transform.position) > MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.TemperatureConfig.TransmitFireRange)
                    return;

                var guest = other.gameObject.GetComponent<AbstractGuest>();

                if (guest == null)
                    return;

                // If the guest is onfire then set this guest's onFire bool to true.
                if (guest.IsOnFire && !IsOnFire && !IsInWater)
                {
                    HeatController.HeatLevel = 100;
                }
            }
        }

        /// <summary>
        /// Decreases the number of burning guests in range when a burning guest leaves
        /// </summary>
        /// <param name="other"></param>
        public virtual void OnTriggerExit(Collider other)
        {
            if (other.CompareTag("Guest"))
            {
                var guest = other.GetComponent<AbstractGuest>();

                if (guest != null && guest.IsOnFire)
                {
                    if(BurningGuestsInRange > 0)
                        --BurningGuestsInRange;
                }
            }
        }
        #endregion


        public AbstractInteractable.InteractableType GetInteractableType()
        {
            return AbstractInteractable.InteractableType.Guest;
        }

        #region Interface Implementing

        /// <summary>
        /// Updates the guest every frame while the game is not paused
        /// </summary>
        /// <param name="isInPark">Is the guest inside the park?</param>
        /// <param name="agentEnabled">Is the agent enabled and on the nav mesh?</param>
        protected abstract void UpdateGuest(bool isInPark, bool agentEnabled);



        #endregion
    }
}
