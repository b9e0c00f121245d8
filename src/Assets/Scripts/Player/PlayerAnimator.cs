/*
 * Turns player events into Animator parameters. The constructor subscribes nine handlers to
 * PlayerEventManager and PlayerAnimationEventManager, and these set triggers and bools as actions
 * start and stop. Update, called from Player.Update each frame, writes the movement and swimming
 * flags and runs an idle timer that picks a random idle variant. Whenever the animator reference
 * is null it is fetched again through RetrieveAnimator. Destroy removes the same nine handlers,
 * and Player calls it from OnDestroy.
 */
using PoolPartyPanic.Assets.Scripts.Interfaces;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Bucket;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player.PlayerActionTools;
using PoolPartyPanic.Assets.Scripts.Player.PlayerAlarmTools;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player
{
    public class PlayerAnimator : IDestroyable
    {
        private Player _player;
        private Animator _animator;
        /// <summary>
        /// Seconds since _startIdle, recomputed every Update.
        /// </summary>
        private float _timeIdle;
        private float _startIdle;
        /// <summary>
        /// Set by every handler that fires a trigger, so the next Update resets the idle timer as
        /// if the player had acted.
        /// </summary>
        private bool _hasTrigger;
        /// <summary>
        /// Set by the moved event and cleared at the end of each Update, so isMoving is true only
        /// on frames where Move fired since the previous Update.
        /// </summary>
        private bool _playerMoved;

        public PlayerAnimator(Player player, Animator animator)
        {
            _player = player;
            _animator = animator;
            
            // Handlers subscribed here stay attached to the singleton managers until Destroy
            // removes them.
            MonoSingleton<PlayerEventManager>.Instance.PlayerMovedEvent += OnPlayerMovedEvent;


            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStartedPickingUpPickupEvent += OnPlayerStartedPickingUpPickupEvent;
            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStartedUsingPickupEvent += OnPlayerStartedUsingPickupEvent;
            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStoppedUsingPickupEvent += OnPlayerStoppedUsingPickupEvent;
            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStartedUsingActionToolEvent +=OnPlayerStartedUsingActionToolEvent;
            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStartedUsingInteractableEvent += OnPlayerStartedUsingInteractableEvent;
            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStoppedUsingInteractableEvent += OnPlayerStoppedUsingInteractableEvent;
            MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStartedUsingAlarmToolEvent += OnPlayerStartedUsingAlarmToolEvent;
            
            MonoSingleton<PlayerEventManager>.Instance.PlayerEnteredPoolEvent += OnPlayerEnteredPoolEvent;
        }

        #region Updating
        public void Update()
        {
            if (_animator == null)
            {
                RetrieveAnimator();
            }
            
            // Idle time is computed before the activity check, so an active frame still resets it
            // to zero just below.
            _timeIdle = Time.time - _startIdle;
            
            _animator.SetBool("isMoving", _playerMoved);
            // isSwimming mirrors PlayerState every frame rather than being set by an event.
            _animator.SetBool("isSwimming", _player.PlayerState.IsSwimming);
            
            // Movement, swimming, ongoing shooting or a pending trigger restarts the idle timer
            // and returns to the base idle, idleNumb 0.
            if(_playerMoved || _player.PlayerState.IsSwimming || _animator.GetBool("isShooting") || _hasTrigger)
            {
                _startIdle = Time.time;
                _timeIdle = 0f;
                _animator.SetInteger("idleNumb", 0);

                _hasTrigger = false;
            }

            // After more than 5 idle seconds a variant is picked once. For example, if idle since
            // t = 10, then at t = 15.1 idleNumb becomes 1, 2 or 3 (the integer Random.Range
            // excludes 4). It stays there until activity resets it, because this check requires
            // idleNumb 0.
            if (_timeIdle > 5 && _animator.GetInteger("idleNumb") == 0)
            {
                _animator.SetInteger("idleNumb", Random.Range(1, 4));
            }

            _playerMoved = false;
        }

        #endregion
        #region Events
        private void OnPlayerMovedEvent(Player player)
        {
            _playerMoved = true;
        }

        private void OnPlayerStartedUsingInteractableEvent(Player player, AbstractInteractable interactable)
        {
            // Only a sunbed starts the rub animation; other interactables are ignored here.
            if (interactable is Sunbed)
            {
                if (_animator == null)
                {
                    RetrieveAnimator();
                }
                _animator.SetTrigger("doRub");
                _hasTrigger = true;
            }
        }
        
        private void OnPlayerStoppedUsingInteractableEvent(Player player, AbstractInteractable interactable)
        {
            // The slide animation is triggered when use of the slide stops, not when it starts.
            if (interactable is Slide)
            {
                if (_animator == null)
                {
                    RetrieveAnimator();
                }
                _animator.SetTrigger("doUseSlide");
                _hasTrigger = true;
            }

        }
        
        private void OnPlayerStartedUsingActionToolEvent(Player player, AbstractPlayerActionTool actionTool)
        {
            // The type test comes first, so a missing animator is fetched only for the towel and
            // the next condition short-circuits for other tools.
            if (actionTool is Towel && _animator == null)
            {
                RetrieveAnimator();
            }

            // No slap animation is triggered while the animator's isSwimming flag is set.
            if (actionTool is Towel && !_animator.GetBool("isSwimming"))
            {
                _animator.SetTrigger("doSlap");
                _hasTrigger = true;
            }
        }
        
        private void OnPlayerStoppedUsingPickupEvent (Player player, AbstractPickupable pickup)
        {
            if (pickup is AbstractSoakerComponent)
            {
                if (_animator == null)
                {
                    RetrieveAnimator();
                }
                
                // Stopping soaker use clears both filling and shooting, whichever was active.
                _animator.SetBool("isFilling", false);
                _animator.SetBool("isShooting", false);
            }
        }
        
        private void OnPlayerStartedUsingPickupEvent (Player player, AbstractPickupable pickup)
        {
            if (pickup is AbstractSoakerComponent)
            {
                if (_animator == null)
                {
                    RetrieveAnimator();
                }
                
                // Inside a pool the soaker refills: the bend-down state is played directly and
                // isFilling is set. Elsewhere isShooting is set, which also keeps the idle timer
                // reset in Update.
                if (_player.Interactions.PlayerIsInPool)
                {
                    _player.Animator.Play("SupersoakerBendDown");
                    _animator.SetBool("isFilling", true);
                }
                else
                {
                    _animator.SetBool("isShooting", true);
                }
            }
            
            // The bucket-emptying trigger needs the player in a pool; the pool check reads the
            // player from GameManager rather than _player.
            if (pickup is IceBucket && MonoSingleton<GameManager>.Instance.Player.Interactions.PlayerIsInPool)
            {
                if (_animator == null)
                {
                    RetrieveAnimator();
                }
                
                _animator.SetTrigger("doEmptyBucket");
                _hasTrigger = true;
            }
        }
        
        private void OnPlayerStartedPickingUpPickupEvent(Player player, AbstractPickupable pickup)
        {
            // Only the ice bucket has a pick-up animation.
            if (pickup is IceBucket)
            {
                if (_animator == null)
                {
                    RetrieveAnimator();
                }
                
                _animator.SetTrigger("doPickupBucket");
                _hasTrigger = true;
            }
        }
        
        private void OnPlayerStartedUsingAlarmToolEvent(Player player, AbstractPlayerAlarmTool alarmTool)
        {
            if (alarmTool is Whistle)
            {
                if (_animator == null)
                {
                    RetrieveAnimator();
                }
                
                _animator.SetTrigger("doWhistle");
                _hasTrigger = true;
            }
        }
        
        private void OnPlayerEnteredPoolEvent(Player player, Pool pool)
        {
            if (_animator == null)
            {
                RetrieveAnimator();
            }
            
            System.Random random = new System.Random();
            // Next(0, 2) returns 0 or 1, choosing one of two swimming variants on each pool entry.
            _animator.SetInteger("SwimmingState", random.Next(0, 2));
        }
        #endregion

        private void RetrieveAnimator()
        {
            Log.Warn(Log.Regards.Development, "_animator is null! Atempting to retrieve from GameManager");
            // _player is replaced as well, so later reads go through the player registered in
            // GameManager by Player.Awake.
            _player = MonoSingleton<GameManager>.Instance.Player;
            _animator = _player.Animator;
            
            if (_animator != null)
            {
                Log.Info(Log.Regards.Development, "Yo! If found the _animator!");
            }
        }
        
        public void Destroy()
        {
            // Each manager is checked separately, so handlers on a surviving manager are removed
            // even if the other one is gone.
            if (!MonoSingleton<PlayerEventManager>.SingletonIsNull())
            {
                MonoSingleton<PlayerEventManager>.Instance.PlayerMovedEvent -= OnPlayerMovedEvent;
                MonoSingleton<PlayerEventManager>.Instance.PlayerEnteredPoolEvent -= OnPlayerEnteredPoolEvent;
            }
            
            if (!MonoSingleton<PlayerAnimationEventManager>.SingletonIsNull())
            {
                MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStartedPickingUpPickupEvent -= OnPlayerStartedPickingUpPickupEvent;
                MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStartedUsingPickupEvent -= OnPlayerStartedUsingPickupEvent;
                MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStoppedUsingPickupEvent -= OnPlayerStoppedUsingPickupEvent;
                MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStartedUsingActionToolEvent -=OnPlayerStartedUsingActionToolEvent;
                MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStartedUsingInteractableEvent -= OnPlayerStartedUsingInteractableEvent;
                MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStoppedUsingInteractableEvent -= OnPlayerStoppedUsingInteractableEvent;
                MonoSingleton<PlayerAnimationEventManager>.Instance.PlayerStartedUsingAlarmToolEvent -= OnPlayerStartedUsingAlarmToolEvent;
            }
            
        }
    } 
}
