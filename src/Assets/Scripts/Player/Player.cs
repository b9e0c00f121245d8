/*
 * Drives the controllable character. On Awake it registers itself with GameManager and reads
 * PlayerConfig from the current scene info. It then builds its helper objects (camera, animator,
 * state, input and interactions) and passes this instance to each. Every frame it turns the body
 * toward the ground point under the mouse, then updates state, input, animator and camera in that
 * order. Each physics step it moves along its own forward axis while Move has set the move flag,
 * and adds downward force when airborne. OnDestroy tears the helpers down and leaves the
 * level-over event.
 */
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player.Config;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player
{

    [RequireComponent(typeof(CapsuleCollider))]
    [RequireComponent(typeof(Rigidbody))]
    [RequireComponent(typeof(PlayerAudioPlayer))]
    [RequireComponent(typeof(Animator))]
    public class Player : MonoBehaviour, IInteractor
    {
        public PlayerState PlayerState { get; private set; }
        public PlayerInteractionHandler Interactions { get; private set; }
        public PlayerInputController InputController { get; private set; }
        public Animator Animator { get; set; }

        private PlayerConfig _config;

        private PlayerCamera _playerCamera;

        private PlayerAnimator _playerAnimator;
        
        public Transform MeshOffsetTransform;

        private Rigidbody _rigidBody;
        
        /// <summary>
        /// Set by Move and cleared by StopMoving; FixedUpdate only translates while it is true.
        /// </summary>
        private bool _isMoving = false;

        private void Awake()
        {
            _rigidBody = GetComponent<Rigidbody>();
            Animator = GetComponent<Animator>();
            // Registered in Awake so the tool components, which read GameManager.Player in their
            // Start, find it.
            MonoSingleton<GameManager>.Instance.Player = this;
            // The config is read before the helpers are built, since PlayerCamera takes it in its
            // constructor.
            _config = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.PlayerConfig;

            _playerCamera = new PlayerCamera(this, _config);
            _playerAnimator = new PlayerAnimator(this, Animator);
            PlayerState = new PlayerState(this);
            InputController = new PlayerInputController(this);
            Interactions = new PlayerInteractionHandler(this);

            MonoSingleton<GameTimeManager>.Instance.OnLevelOverEvent += OnLevelOver;
        }

        private void Start()
        {
            MonoSingleton<PlayerEventManager>.Instance.FirePlayerLoadedEvent(this);
            Log.Info(Log.Regards.Development, "The {0} has been created", this);
        }

        private void OnLevelOver()
        {
            Log.Info(Log.Regards.Development, "The {0} has been Destroyed", this);
            
            // Only input checking is switched off here; movement and aiming code is not touched.
            InputController.CheckInput = false;
        }

        void Update()
        {
            // While paused, neither aiming nor any helper update runs.
            if (MonoSingleton<GameManager>.Instance.Paused)
                return;

            if (!PlayerState.MouseRotationStopped)
            {
                Vector2 mousePosition = Input.mousePosition;
                Ray ray = Camera.main.ScreenPointToRay(mousePosition);
                if (_config.DrawMouseDebugRays)
                {
                    Debug.DrawRay(ray.origin, ray.direction * 100, Color.red, 5);
                }
                
                // The mask limits hits to Ground-layer colliders within 200 units, so the cursor
                // ray passes through guests and other objects.
                if (Physics.Raycast(ray, out RaycastHit hit, 200f, LayerMask.GetMask("Ground")))
                {
                    // The hit point is flattened to the player's own height, so LookAt only yaws
                    // the body instead of tilting it toward the ground.
                    Vector3 newPosition = new Vector3(hit.point.x, transform.position.y, hit.point.z);

                    // Points 2 units or closer are ignored, so the facing stays put while the
                    // cursor is over or next to the player.
                    if (Vector3.Distance(newPosition, transform.position) > 2.0f)
                    {
                        transform.LookAt(newPosition);
                    }
                    
                    // Debug visualization: Draw a point where the ray intersects the ground
                    if (_config.DrawMouseDebugRays)
                    {
                        Debug.DrawRay(hit.point, Vector3.up * 1, Color.red, 5);
                    }
                }
            }

            // The helpers update after aiming, in a fixed order.
            PlayerState.Update();
            InputController.Update();
            _playerAnimator.Update();
            _playerCamera.Update();
        }

        void FixedUpdate()
        {
            if (MonoSingleton<GameManager>.Instance.GameEnded || MonoSingleton<GameManager>.Instance.Paused)
                return;

            if (_isMoving && !PlayerState.MovementStopped) 
            {
                // Speed is per second, so it is scaled to one physics step. For example,
                // MovementSpeed 5 at a 0.02 s step gives 0.1 units, and an InWaterMultiplier of
                // 0.5 in a pool makes that 0.05 units.
                float moveSpeed = _config.MovementSpeed * Time.fixedDeltaTime;
                moveSpeed = Interactions.PlayerIsInPool ? moveSpeed * _config.InWaterMultiplier : moveSpeed;
                // Use transform.Translate for directional movement
                Vector3 translation = new Vector3(0, 0, moveSpeed);
                // Space.Self makes each step follow the facing set by the mouse aim in Update.
                transform.Translate(translation, Space.Self);
            }
            
            if (!PlayerState.IsGrounded && !PlayerState.IsAbovePool)
            {
                // Adds a downward force of mass times gravity, that is an extra acceleration of
                // Physics.gravity.y, whenever the player is neither grounded nor above a pool.
                _rigidBody.AddForce(new Vector3(0, Physics.gravity.y * _rigidBody.mass, 0), ForceMode.Force);
            }
        }

        public void Move()
        {
            
            if (PlayerState.MovementStopped)
                return;
            
            // The moved event fires on every call. PlayerAnimator clears its moved flag each
            // frame, so the walk animation stays on only while Move keeps being called.
            _isMoving = true;
            MonoSingleton<PlayerEventManager>.Instance.FirePlayerMovedEvent(this);
        }

        public void StopMoving()
        {
            _isMoving = false;
        }

        private void ShootPickup()
        {
            // The pickup is used only while one is held and the action key is still down.
            if (Interactions.IsHoldingPickUp() && Interactions.ActionKeyIsDown)
            {
                Interactions.UsePickup();
            }
        }
        
        private void PlayTowelSlap()
        {
            Interactions.PlayActionTool();
        }
        
        private void DoTowelSlap()
        {
            Interactions.UseActionTool();
        }

        private void OnPlayerPickedUp()
        {
            Interactions.PlayerPickedUpPickup();
        }

        private void OnPlayerWhistle()
        {
            Interactions.PlayerUsedWhistle();
        }

        private void OnPlayerInsmeren()
        {
            Interactions.PlayerUsedCream();
        }

        private void OnDestroy()
        {
            _playerAnimator.Destroy();
            PlayerState.Destroy();
            InputController.Destroy();
            // Guarded by SingletonIsNull, so the handler is removed only while the time manager
            // still exists.
            if (!MonoSingleton<GameTimeManager>.SingletonIsNull())
                MonoSingleton<GameTimeManager>.Instance.OnLevelOverEvent -= OnLevelOver;
        }
    }
}
