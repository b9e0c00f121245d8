/*
 * Handles everything the player does with hands and tools: picking up and dropping pickups, using
 * them, the action and alarm tools with their cooldowns, and interacting with parasols and
 * sunbeds. Starting an action and carrying it out are split. PickUpPickUp, Action and Alarm mostly
 * fire animation events, while PlayerPickedUpPickup, UsePickup, UseActionTool, PlayerUsedWhistle
 * and PlayerUsedCream change state or use the item. The state these steps share lives in this
 * object: the held pickup, the nearby pickup, the sunbed picked for sun cream, and a flag that
 * limits pickup use to once per key press. The constructor reads the scene's player config, so the
 * scene manager must already hold scene info.
 */
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player
{
    public class PlayerInteractionHandler
    {
        /// <summary>
        /// Owning player, used for its components and animator and passed as the sender in every
        /// fired event.
        /// </summary>
        private readonly Player _player;
        /// <summary>
        /// Config taken from the scene info; PlayerPickedUpPickup changes its MovementSpeed in
        /// place, so anything else reading this config object sees the change.
        /// </summary>
        private readonly Config.PlayerConfig _playerConfig;
        private readonly Transform _transform;
        private Transform _body;
        /// <summary>
        /// Pickup the player could take next; it is never assigned in this class and is read by
        /// PickUpPickUp and PlayerPickedUpPickup.
        /// </summary>
        public Level.Pickupable.AbstractPickupable PickupablePickUp;
        /// <summary>
        /// Set once a pickup has been used during the current key press and cleared by ResetAction,
        /// so UsePickup and the ice bucket branch of Action run at most once per press.
        /// </summary>
        private bool _usedPickupThisKeypress;
        /// <summary>
        /// Stays null when the config has no default action tool prefab, when RightHand is missing,
        /// or when Body is missing, because InitPlayer returns early in that case.
        /// </summary>
        private PlayerActionTools.AbstractPlayerActionTool _actionTool;
        /// <summary>
        /// Time.time of the last accepted tool use, for this tool and the alarm tool below; both
        /// start at 0, so the first use needs Time.time to be past the wait time.
        /// </summary>
        private float _lastTimeActionToolUsed;
        private float _lastTimeAlarmToolUsed;
        /// <summary>
        /// Sunbed accepted by Interact for sun cream; while it is set, further sunbed interactions
        /// are ignored until PlayerUsedCream clears it.
        /// </summary>
        private Level.Interactable.Sunbed currentSunbed;

        /// <summary>
        /// True from Action until ResetAction.
        /// </summary>
        public bool ActionKeyIsDown;
        private bool _usingPickup;

        public PlayerInteractionHandler(Player player)
        {
            _player = player;
            _playerConfig = MonoSingleton<Manager.SceneManager>.Instance.CurrentSceneInfo.PlayerConfig;
            _transform = player.transform;

            InitPlayer();
        }

        /// <summary>
        /// This is the transform of the Player's Left Hand
        /// </summary>
        public Transform LeftHand { get; set; }

        /// <summary>
        /// This is the transform of the Player's Right Hand
        /// </summary>
        public Transform RightHand { get; set; }

        public GameObject Bottle { get; set; }

        public bool PlayerIsInPool { get; set; }

        /// <summary>
        /// Gets the current pickup of the Player
        /// </summary>
        public Level.Pickupable.AbstractPickupable CurrentPickup { get; private set; }

        public Level.Interactable.AbstractInteractable Interactable { get; set; }

        /// <summary>
        /// Returns the Pool that you are currently in or null, if you are not in one
        /// </summary>
        public Level.Interactable.Pool.Pool CurrentPool { get; set; }

        /// <summary>
        /// Gets or sets the alarm tool
        /// </summary>
        public PlayerAlarmTools.AbstractPlayerAlarmTool AlarmTool { get; set; }

        /// <summary>
        /// Inits the player
        /// </summary>
        private void InitPlayer()
        {
            // Autoconfig freezes Rigidbody rotation so collisions cannot turn the body; the player
            // must have a Rigidbody.
            if (_playerConfig.Autoconfig)
            {
                _player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
            }

            _body = _transform.FindTransformWithNameInChildren("Body");

            LeftHand = _transform.FindTransformWithNameInChildren("LeftHand");
            RightHand = _transform.FindTransformWithNameInChildren("RightHand");

            // Loaded from a Resources folder; the cast expects the asset to be a GameObject.
            Bottle = (GameObject)Resources.Load("SunCreamBottle");

            // Without a Body neither tool is created, because the alarm tool is parented to it;
            // the hands found above stay set.
            if (_body == null)
            {
                Utils.Log.Error(Utils.Log.Regards.Design, "Could not find 'Body' gameobject in player");
                return;
            }

            // Missing hands are only logged and setup continues, but the action tool needs
            // RightHand.
            if (LeftHand == null || RightHand == null)
            {
                Utils.Log.Error(Utils.Log.Regards.Design, "Could not find 'LeftHand' or 'RightHand' in player");
            }

            // Add the default action tool to the player
            if (_playerConfig.DefaultActionToolPrefab != null && RightHand != null)
            {
                // Spawned rotated 90 degrees about X, then moved onto the right hand and parented
                // so it follows the hand.
                var go = Object.Instantiate(_playerConfig.DefaultActionToolPrefab, Vector3.zero, Quaternion.Euler(90, 0, 0));
                go.transform.position = RightHand.position;
                go.transform.SetParent(RightHand);
                _actionTool = go.GetComponent<PlayerActionTools.AbstractPlayerActionTool>();
            }

            // Add the default alarm tool to the player
            if (_playerConfig.DefaultAlarmToolPrefab != null)
            {
                // Created at the body's position and rotation and parented to the body.
                var go = Object.Instantiate(_playerConfig.DefaultAlarmToolPrefab, _body.position, _body.rotation);
                go.transform.SetParent(_body);
                AlarmTool = go.GetComponent<PlayerAlarmTools.AbstractPlayerAlarmTool>();
            }
        }

        /// <summary>
        /// Player picks up the Pickup
        /// </summary>
        public void PickUpPickUp()
        {
            // Holding something leads to dropping it, except when a SuperSoaker is held and the
            // nearby pickup is a soaker decorator; then the decorator is picked up while the
            // soaker stays held. PlayerPickedUpPickup uses the same test.
            if (CurrentPickup != null && !(CurrentPickup is Level.Pickupable.Soaker.SuperSoaker && PickupablePickUp is Level.Pickupable.Soaker.AbstractSoakerDecorator))
            {
                // Ice buckets use their own animation for both picking up and dropping.
                if (CurrentPickup is Level.Pickupable.Bucket.IceBucket)
                {
                    _player.Animator.Play("BucketPickUp");
                }
                else
                {
                    _player.Animator.Play("PickUp");
                }
                MonoSingleton<Manager.Event.PlayerAnimationEventManager>.Instance.FirePlayerStartedDroppingPickupEvent(_player, CurrentPickup);
            }
            else if (PickupablePickUp != null && PickupablePickUp.CanBePickedUp)
            {
                if (PickupablePickUp is Level.Pickupable.Bucket.IceBucket)
                {
                    _player.Animator.Play("BucketPickUp");
                }
                else
                {
                    _player.Animator.Play("PickUp");
                }

                // Only the start event fires here; the pickup itself is taken in
                // PlayerPickedUpPickup.
                MonoSingleton<Manager.Event.PlayerAnimationEventManager>.Instance.FirePlayerStartedPickingUpPickupEvent(_player, PickupablePickUp);
            }
        }

        /// <summary>
        /// This method is called when the player presses the action button
        /// </summary>
        public void Action()
        {
            ActionKeyIsDown = true;

            if (CurrentPickup != null)
            {
                // Only the ice bucket sets the once-per-press flag here; for other pickups the
                // flag is set by UsePickup, so until that runs each call repeats the use events.
                if (!_usedPickupThisKeypress && CurrentPickup.CanBeUsed())
                {
                    if (CurrentPickup is Level.Pickupable.Bucket.IceBucket)
                    {
                        _usedPickupThisKeypress = true;
                        var bucket = (Level.Pickupable.Bucket.IceBucket)CurrentPickup;
                        bucket.rotate();
                    }

                    MonoSingleton<Manager.Event.PlayerAnimationEventManager>.Instance.FirePlayerStartedUsingPickupEvent(_player, CurrentPickup);
                    MonoSingleton<Manager.Event.PlayerEventManager>.Instance.FirePlayerStartedUsingPickupableEvent(_player, CurrentPickup);
                }
            }
            else if (_actionTool != null && _lastTimeActionToolUsed + _playerConfig.ActionToolWaitTime < Time.time)
            {
                // An action tool is only tried when no pickup is held. Cooldown example: with
                // ActionToolWaitTime 0.5 and a last use at 10.0, the tool fires again only once
                // Time.time passes 10.5.
                _lastTimeActionToolUsed = Time.time;
                MonoSingleton<Manager.Event.PlayerAnimationEventManager>.Instance.FirePlayerStartedUsingActionToolEvent(_player, _actionTool);
            }
        }

        /// <summary>
        /// Uses the alarm tool of the player
        /// </summary>
        public void Alarm()
        {
            // A toggled pickup blocks the alarm, and Interact below in the same way.
            if (CurrentPickup != null && CurrentPickup.IsToggled)
            {
                return;
            }
            // The alarm is also refused while in a pool and until AlarmToolWaitTime has passed
            // since the last use.
            if (AlarmTool != null && !PlayerIsInPool && (_lastTimeAlarmToolUsed + _playerConfig.AlarmToolWaitTime < Time.time))
            {
                _lastTimeAlarmToolUsed = Time.time;
                MonoSingleton<Manager.Event.PlayerAnimationEventManager>.Instance.FirePlayerStartedUsingAlarmToolEvent(_player, AlarmTool);
            }
        }

        public void Interact()
        {
            if (CurrentPickup != null && CurrentPickup.IsToggled)
            {
                return;
            }
            if (Interactable != null)
            {

                // Each case passes a callback to the interactable's own Interact method.
                switch (Interactable.GetInteractableType())
                {
                    case Level.Interactable.AbstractInteractable.InteractableType.Parasol:

                        var parasol = (Level.Interactable.Parasol)Interactable;
                        parasol.Interact(() =>
                        {
                            // The callback acts only on a closed parasol past its wait time, so
                            // the toggle below always sets Open here. It records the time, swaps
                            // the mesh through the animator trigger, and plays the opening sound
                            // at the game's SFX volume when both audio parts exist.
                            if (parasol.CurrentState == Level.Interactable.Parasol.ParasolState.Closed
                            && (parasol.LastTimeInteractedWith + parasol.InteractionWaitTime < Time.time))
                            {
                                parasol.LastTimeInteractedWith = Time.time;
                                parasol.CurrentState = parasol.CurrentState.Equals(Level.Interactable.Parasol.ParasolState.Closed) ? Level.Interactable.Parasol.ParasolState.Open : Level.Interactable.Parasol.ParasolState.Closed;
                                parasol.Animator.SetTrigger("SwapMesh");
                                if (parasol.AudioSource != null && parasol.OpeningSound != null)
                                {
                                    parasol.AudioSource.clip = parasol.OpeningSound;
                                    parasol.AudioSource.volume = MonoSingleton<Manager.GameManager>.Instance.SfxVolume;
                                    parasol.AudioSource.Play();
                                }

                                MonoSingleton<Manager.Event.PlayerEventManager>.Instance.FirePlayerUsesInteractableEvent(_player, parasol);
                            }
                        });
                        break;
                    case Level.Interactable.AbstractInteractable.InteractableType.Sunbed:
                        var sunbed = (Level.Interactable.Sunbed)Interactable;
                        sunbed.Interact(() =>
                        {
                            // Accepted only when a guest lies on the sunbed and no sunbed is
                            // stored yet; storing it lets PlayerUsedCream reach that sunbed's
                            // guest.
                            if (sunbed.Guest != null && currentSunbed == null)
                            {
                                MonoSingleton<Manager.Event.PlayerAnimationEventManager>.Instance.FirePlayerStartedUsingInteractableEvent(_player, sunbed);
                                currentSunbed = sunbed;
                            }
                        });

                        break;
                    default:
                        // Any other interactable type is logged and then throws.
                        Utils.Log.Error(Utils.Log.Regards.Development, "Missing switch case label '{0}'", Interactable.GetInteractableType());
                        throw new System.ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Stops the use of the pickup, when the player stops pressing the button
        /// </summary>
        public void ResetAction()
        {
            // Toggle pickups keep running when the key is released; other pickups are stopped and
            // their stop events fired.
            if (CurrentPickup != null && !CurrentPickup.IsToggle)
            {
                CurrentPickup.StopUsing();
                MonoSingleton<Manager.Event.PlayerAnimationEventManager>.Instance.FirePlayerStoppedUsingPickupEvent(_player, CurrentPickup);
                MonoSingleton<Manager.Event.PlayerEventManager>.Instance.FirePlayerStoppedUsingPickupableEvent(_player, CurrentPickup);
            }

            // Cleared whether or not a pickup is held, so the next press can use a pickup again.
            _usedPickupThisKeypress = false;
            ActionKeyIsDown = false;
        }

        /// <summary>
        /// Checks whether the player is holding a pickup
        /// </summary>
        public bool IsHoldingPickUp()
        {
            return CurrentPickup != null;
        }

        /// <summary>
        /// This is called when the player uses a pickup
        /// </summary>
        public void UsePickup()
        {
            // A second call within the same key press does nothing.
            if (CurrentPickup != null && !_usedPickupThisKeypress)
            {
                CurrentPickup.Use();
                _usedPickupThisKeypress = true;
            }
        }

        /// <summary>
        /// Plays the action tool of the player
        /// </summary>
        public void PlayActionTool()
        {
            // Needs an action tool; _actionTool is null when InitPlayer could not create one.
            _actionTool.Play();
        }

        /// <summary>
        /// Uses the action tool of the player
        /// </summary>
        public void UseActionTool()
        {
            _actionTool.Use();
        }

        /// <summary>
        /// Sets the current pickup to the specified value
        /// </summary>
        public void SetCurrentPickup(Level.Pickupable.AbstractPickupable pickup)
        {
            // Sets the held pickup without changing speed, animation layers or the HUD, unlike
            // PlayerPickedUpPickup.
            CurrentPickup = pickup;
        }

        /// <summary>
        /// Called when the player picks up or drops a pickup
        /// </summary>
        public void PlayerPickedUpPickup()
        {
            // If the player already has a pickup, drop it
            if (CurrentPickup != null && !(CurrentPickup is Level.Pickupable.Soaker.SuperSoaker && PickupablePickUp is Level.Pickupable.Soaker.AbstractSoakerDecorator))
            {
                // Undoes the slowdown applied on pickup. With MovementSpeed 4 and
                // SpeedMultiplierWithPickUp 0.5, picking up gives 2 and dropping gives 4 again;
                // only pickups whose SlowsPlayer is true change the speed.
                if (CurrentPickup.SlowsPlayer)
                {
                    _playerConfig.MovementSpeed /= _playerConfig.SpeedMultiplierWithPickUp;
                }
                if (CurrentPickup is Level.Pickupable.Bucket.IceBucket)
                {
                    // Animator layer 1 is weighted to 1 while an ice bucket is held and back to 0
                    // when it is dropped.
                    _player.Animator.SetLayerWeight(1, 0f);
                }
                CurrentPickup.Drop();
                MonoSingleton<Manager.Event.PlayerAnimationEventManager>.Instance.FirePlayerStoppedDroppingPickupEvent(_player, CurrentPickup);
                MonoSingleton<Manager.Event.PlayerEventManager>.Instance.FirePlayerDroppedPickupableEvent(_player, CurrentPickup);
                // The events fire before CurrentPickup is cleared, so handlers still receive the
                // dropped pickup; the HUD's pickup is cleared too.
                CurrentPickup = null;
                MonoSingleton<Manager.HudManager>.Instance.Pickupable = null;
            }
            else
            {
                // The pickup decides whether it can be taken; if IsPickedUp stays false nothing
                // else changes. In the soaker decorator case, the held SuperSoaker is replaced as
                // CurrentPickup without being dropped.
                PickupablePickUp.PickUp();
                if (!PickupablePickUp.IsPickedUp)
                {
                    return;
                }
                if (PickupablePickUp is Level.Pickupable.Bucket.IceBucket)
                {
                    _player.Animator.SetLayerWeight(1, 1);
                }
                CurrentPickup = PickupablePickUp;
                if (PickupablePickUp.SlowsPlayer)
                {
                    _playerConfig.MovementSpeed *= _playerConfig.SpeedMultiplierWithPickUp;
                }
                MonoSingleton<Manager.HudManager>.Instance.Pickupable = CurrentPickup;
            }
        }

        /// <summary>
        /// Called when player uses whisle
        /// </summary>
        public void PlayerUsedWhistle()
        {
            // Needs an alarm tool; AlarmTool is null when no prefab was configured or Body was
            // missing.
            AlarmTool.Use();
        }

        /// <summary>
        /// Called when player uses suncream
        /// </summary>
        public void PlayerUsedCream()
        {
            // Applies sunscreen to the stored sunbed's current guest, if one is still there, using
            // the block percentage and duration from the guest config.
            if (currentSunbed != null && currentSunbed.Guest != null)
            {
                currentSunbed.Guest.GuestInteractionHandler.ApplySunscreen
                    (MonoSingleton<Manager.SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.PrecentageSunBlock,
                    MonoSingleton<Manager.SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.SecondsSunCream);
                MonoSingleton<Manager.Event.PlayerEventManager>.Instance.FirePlayerUsesInteractableEvent(_player, currentSunbed);
            }
            // Cleared in every case, so the next sunbed interaction can be accepted.
            currentSunbed = null;
        }
    }
}
