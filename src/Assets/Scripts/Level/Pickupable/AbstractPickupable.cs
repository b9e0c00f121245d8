/*
 * Base for items a player can pick up, carry, use and drop. An outer capsule trigger detects the
 * player, and an inner child BoxCollider is moved to the Pickupable layer. Trigger contact offers
 * the item as the player's pickup candidate and withdraws it on exit. PickUp and Drop switch the
 * spin and the AuraIndicator halo off and back on. Subclasses supply Use, volume, type and
 * usability, and call the base PickUp and Drop after their own work.
 */
using UnityEngine;

using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable
{
	[RequireComponent(typeof(AudioSource), typeof(CapsuleCollider), typeof(Rigidbody))]
	public abstract class AbstractPickupable : MonoBehaviour, IPickupable
	{
		protected AudioSource _audioSource;

		protected Rigidbody Body;

		protected Collider BoxCollider;
		public bool CanBePickedUp { get; set; }

		public bool IsPickedUp { get; set; }

		/// <summary>
		/// Marks the item as toggle-style. The toggled state itself lives in IsToggled and is set
		/// by StartUsing and StopUsing.
		/// </summary>
		public bool IsToggle = false;

		public bool IsToggled { get; set; }

		public bool SlowsPlayer = false;

		public Vector3 AttachedToPlayerOffset;

		public Vector3 AttachedToPlayerRotation;

		/// <summary>
		/// Upper bound on speed, applied every physics step.
		/// </summary>
		public float VelocityConstrain = 3f;

		/// <summary>
		/// Degrees per physics step that child meshes spin about their local Y axis. PickUp sets it
		/// to zero, and SetDefault restores the value saved in Start.
		/// </summary>
		public float TurningSpeed = 1f;

		private float _saveTurningSpeed;

		protected virtual void Start()
		{
			this._audioSource = GetComponent<AudioSource>();
			this._audioSource.volume = 1f;
			this._saveTurningSpeed = this.TurningSpeed;
			this.CanBePickedUp = true;
			this.Body = this.GetComponent<Rigidbody>();
			// The capsule only detects the player, so solid contact comes from the inner
			// BoxCollider on its own layer.
			this.GetComponent<CapsuleCollider>().isTrigger = true;
			var innerCollider = this.GetComponentInChildren<BoxCollider>();
			if(innerCollider == null)
				Log.Error(Log.Regards.Design, "Inner collider is missing in {0}", this);
			else
			{
				innerCollider.gameObject.layer = LayerMask.NameToLayer("Pickupable");
				this.gameObject.layer = LayerMask.NameToLayer("Default");
			}
		}

		private void FixedUpdate()
		{
			this.Body.velocity = Vector3.ClampMagnitude(Body.velocity, this.VelocityConstrain);

			// GetComponentsInChildren also includes this object, so a MeshRenderer on the root
			// spins as well.
			foreach (var meshRenderer in this.transform.GetComponentsInChildren<MeshRenderer>())
			{
				meshRenderer.transform.Rotate(new Vector3(0, this.TurningSpeed, 0));
			}
		}

		public virtual void StartUsing()
		{
			this.IsToggled = true;
		}

		public virtual void StopUsing()
		{
			this.IsToggled = false;
		}

		protected virtual void OnTriggerEnter(Collider other)
		{
			if (!other.CompareTag("Player"))
			{
				return;
			}

			var player = other.gameObject.GetComponent<Player.Player>();

			if (player == null)
			{
				return;
			}

			var playerInteractionHandler = player.Interactions;

			if (playerInteractionHandler == null)
			{
				return;
			}

			MonoSingleton<PoolPartyPanic.Assets.Scripts.Manager.Event.PlayerEventManager>.Instance.FirePlayerEnteredPickupTriggerEvent(player, this);
			var pickupable = playerInteractionHandler.PickupablePickUp;

			// Becomes the candidate only when the player has none or its candidate is already
			// held, so a free item in reach is not replaced by another.
			if ((pickupable == null || pickupable.IsPickedUp) && this.CanBePickedUp)
			{
				playerInteractionHandler.PickupablePickUp = this;
			}
		}

		protected virtual void OnTriggerExit(Collider other)
		{
			if (!other.CompareTag("Player"))
			{
				return;
			}

			var player = other.gameObject.GetComponent<Player.Player>();

			if (player == null)
			{
				return;
			}

			var playerInteractionHandler = player.Interactions;

			if (playerInteractionHandler == null)
			{
				return;
			}

			MonoSingleton<PoolPartyPanic.Assets.Scripts.Manager.Event.PlayerEventManager>.Instance.FirePlayerLeavesPickupableTriggerEvent(player, this);
			var pickupable = playerInteractionHandler.PickupablePickUp;

			if (pickupable == this)
			{
				// Falls back to whatever the player is carrying, so the candidate never stays
				// pointed at an item out of reach.
				playerInteractionHandler.PickupablePickUp = playerInteractionHandler.CurrentPickup;
			}
		}

		private void IgonoreCollision(Player.Player player, bool isIgnored)
		{
			foreach (var coll in player.GetComponentsInChildren<Collider>())
			{
				Physics.IgnoreCollision(coll, this.BoxCollider, !isIgnored);
			}
		}

		public virtual void Drop()
		{
			this.IsPickedUp = false;

			this.transform.SetParent(null);

			var playerPos = MonoSingleton<GameManager>.Instance.Player.transform.position;

			// Placed one unit above the player's position.
			playerPos.y++;

			this.transform.position = playerPos;

			this.StopUsing();

			this.SetDefault();
		}

		/// <summary>
		/// Halo and turning speed are restored only for items that can be picked up, so an item
		/// blocked from pickup stays dull and still. Rotation is always reset.
		/// </summary>
		protected void SetDefault()
		{
			if (this.CanBePickedUp)
			{
				Transform aura = this.transform.FindChild("AuraIndicator");

				// The halo is looked up by component type name as a Behaviour, and a missing aura
				// child or halo is skipped.
				var halo = aura == null ? null : aura.GetComponent("Halo") as Behaviour;

				if (halo != null)
				{
					halo.enabled = true;
				}

				this.TurningSpeed = this._saveTurningSpeed;
			}

			this.transform.rotation = Quaternion.identity;
		}

		public virtual void PickUp()
		{
			this.IsPickedUp = true;
			this.TurningSpeed = 0f;
			Transform aura = this.transform.FindChild("AuraIndicator");

			var halo = aura == null ? null : aura.GetComponent("Halo") as Behaviour;
			if (halo != null)
			{
				halo.enabled = false;
			}

			MonoSingleton<PoolPartyPanic.Assets.Scripts.Manager.Event.PlayerEventManager>.Instance.FirePlayerPickedUpPickupableEvent(
				MonoSingleton<GameManager>.Instance.Player,
				this);
		}

		public abstract void Use();

		public abstract float GetVolume();

		public abstract AbstractPickupable.PickupableType GetPickupableType();

		public abstract bool CanBeUsed();

		public enum PickupableType
		{
			IceBucket = 0,
			SuperSoaker,
			FireExtinghuiser,
			Sunscreen
		}
	}
}
