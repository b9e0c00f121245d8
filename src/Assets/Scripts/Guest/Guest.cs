using PoolPartyPanic.Assets.Scripts.Annotations;
using PoolPartyPanic.Assets.Scripts.Guest.State;
using PoolPartyPanic.Assets.Scripts.Guest.State.States.Tutorial;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
using UnityEngine;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using PoolPartyPanic.Assets.Scripts.Guest.State.States;
using PoolPartyPanic.Assets.Scripts.Player;

namespace PoolPartyPanic.Assets.Scripts.Guest
{
    public class Guest : AbstractGuest
    {
        /// <summary>
        /// The current face of the guest which can be changed during the runtime.
        /// </summary>
        public GameObject Face;

        /// <summary>
        /// The default face of the guest.
        /// </summary>
        public GameObject DefaultFace;

        /// <summary>
        /// The fire face face of the guest.
        /// </summary>
        public GameObject FireFace;

        /// <summary>
        /// The angry face of the guest.
        /// </summary>
        public GameObject AngryFace;

        /// <summary>
        /// The happy face of the guest.
        /// </summary>
        public GameObject HappyFace;


        #region StatusBools


        /// <summary>
        /// returns if the guest has startet walking
        /// </summary>
        public bool StartedWalking { get; private set; }


        /// <summary>
        /// The time when the sunscreen started
        /// </summary>
        public float StartSunscreen { get; set; }

        /// <summary>
        /// The Seconds since the elapsed
        /// </summary>
        public float SecondsSunscreen { get; set; }

        /// <summary>
        /// Is this guest a tutorial guest?
        /// </summary>
        public bool IsTutorialGuest { get; set; }

        /// <summary>
        /// Has the Guest a Tutorial Sequence?
        /// </summary>
        public GuestStates[] Sequence { get; set; }

        /// <summary>
        /// Is the guest in knock back?
        /// </summary>
        public bool IsInKnockBack { get; set; }

        #endregion StatusBools

        #region Init
        /// <summary>
        /// Called at the First start/update cylcle of the game object
        /// Setting configs for UI, Particles, physics engine
        /// </summary>
        protected override void Start()
        {
            base.Start();

            // set guest components
            Animator = GetComponent<Animator>();
            StateController = new State.StateController.DefaultStateController(this);
            GuestInteractionHandler = new GuestInteractionHandler(this);
            HeatController = new GuestHeatController(this);

            // Set event bindings
            MonoSingleton<PlayerEventManager>.Instance.PlayerStartedUsingPickupableEvent += OnPlayerIceBucketEvent;
            MonoSingleton<GuestEventManager>.Instance.GuestGetsSatisfiedEvent += OnSatisfactionFired;            

            // Warning for missing faces
            if (FireFace == null || AngryFace == null || HappyFace == null || Face == null)
                Debug.LogWarning("Guests misses one or more faces");

        }
        #endregion


        #region Event fired
        /// <summary>
        /// Instantiate a new face and destroy the old one. So we can change the face.
        /// </summary>
        /// <param name="face"></param>
        internal void ChangeFace(GameObject face)
        {
            // Instantiate the new face
            var newFace = Instantiate(face);

            // position new face
            newFace.transform.SetParent(Face.transform.parent);
            newFace.transform.position = Face.transform.position;
            newFace.transform.rotation = Face.transform.rotation;

            // destroy the old one
            Destroy(Face);

            // declare the new One as the current face
            Face = newFace;
        }

        private void OnSatisfactionFired([NotNull]Guest guest, float satisfaction)
        {
            if (guest != this || guest.IsOnFire)
                return;

            if (satisfaction > 0)
            {
                ChangeFace(HappyFace);
            }
            else if (satisfaction < 0)
            {
                ChangeFace(AngryFace);
            }
            else
            {
                ChangeFace(DefaultFace);
            }
        }

        private void OnPlayerIceBucketEvent(Player.Player player, AbstractPickupable pickup)
        {
            if (!IsInWater && HeatController.CurrentPool == null)
                return;

            if (player.Interactions.CurrentPool == null)
                return;

            if (HeatController.CurrentPool == player.Interactions.CurrentPool)
            {
                MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(this, MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.PoolCooled);
            }
        }

        #endregion Event fired

        #region Update

        /// <summary>
        /// Updates the Guest
        /// </summary>
        protected override void UpdateGuest(bool isInPark, bool agentEnabled)
        {
            // in levelentry area, ready to walk
            if (!isInPark)
            {
                if (!StartedWalking && agentEnabled)
                {
                    StartedWalking = true;
                    StateController.OverrideCurrentState(MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.UseTutorialSequence ? (IGuestState) new TutorialState() : new EnterParkState());
                }

                return;
            }


            if (StateController.CurrentState.GetState() != GuestStates.KnockBack && agentEnabled)
            {
                Body.velocity = Vector3.zero;
            }

            // update stats
            HeatController.Update();

            // update animations
            Animator.SetBool("isInPanic", IsOnFire);
        }

        #endregion Update

        /// <summary>
        /// Called when the Guest completes the action to lay down on a bed
        /// </summary>
        public void LayedDown()
        {
            MonoSingleton<GuestEventManager>.Instance.FireGuestLayedDownEvent(this);
        }

        /// <summary>
        /// Called when the Guest completes the action to stand up from a bed
        /// </summary>
        public void StoodUp()
        {
            MonoSingleton<GuestEventManager>.Instance.FireGuestStoodUpEvent(this);
        }

        private void OnDestroy()
        {
            if(!MonoSingleton<PlayerEventManager>.SingletonIsNull())
                MonoSingleton<PlayerEventManager>.Instance.PlayerStartedUsingPickupableEvent -= OnPlayerIceBucketEvent;

            if(!MonoSingleton<GuestEventManager>.SingletonIsNull())
                MonoSingleton<GuestEventManager>.Instance.GuestGetsSatisfiedEvent -= OnSatisfactionFired;

            if(!MonoSingleton<GameTimeEventManager>.SingletonIsNull())
                MonoSingleton<GameTimeEventManager>.Instance.DayEndedEvent -= OnDayEndedEvent;
        }
    }
}
