/*
 * Ice bucket pickup that cools the pool the player stands in once, then respawns after a delay.
 * PickUp attaches it to the player's right hand at a fixed offset and rotation. Use hides the ice
 * mesh, marks the bucket empty and adds Tempature to the current pool's Heatlevel. Dropping an
 * empty bucket blocks pickup and starts a timer, and Update then moves it back to its start
 * position with ice shown.
 */
using System.Collections;

using UnityEngine;

using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable.Bucket
{
	public class IceBucket : AbstractPickupable
	{
		/// <summary>
		/// Added to the pool's Heatlevel on use, so 70 with the default -52 becomes 18.
		/// </summary>
		[Range(-100f, 0f)]
		public float Tempature = -52f;

		public float RespawnDelay = 20f;

		private bool _isEmpty;

		private bool _startRespawn;

		private float _timeDropped;

		private Vector3 _spawnPosition;
		private Quaternion _spawnRotation;

		protected override void Start()
		{
			base.Start();

			// A zero vector counts as unset and is replaced by the built-in hand offset and
			// rotation.
			if (this.AttachedToPlayerOffset == Vector3.zero)
			{
				this.AttachedToPlayerOffset = new Vector3(0.346f, -0.074f, 0.019f);
			}

			if (this.AttachedToPlayerRotation == Vector3.zero)
			{
				this.AttachedToPlayerRotation = new Vector3(12.949f, 23.432f, 64.64f);
			}
			
			_spawnPosition = transform.position;
			// Respawn uses identity rotation, not the rotation the bucket had at start.
			_spawnRotation = Quaternion.identity;
		}

		public override void PickUp()
		{
			Player.Player player = MonoSingleton<GameManager>.Instance.Player;

			// On these early returns the bucket is not parented and base PickUp is skipped, so
			// IsPickedUp stays false.
			if (player == null)
			{
				return;
			}

			if (player.Interactions == null || player.Interactions.RightHand == null)
			{
				return;
			}

			this.transform.SetParent(player.Interactions.RightHand);

			this.transform.localEulerAngles = this.AttachedToPlayerRotation;

			this.transform.localPosition = this.AttachedToPlayerOffset;

			if (MonoSingleton<AudioManager>.Instance.AudioFiles.IcebucketPickupSound.AudioClip != null)
			{
				this._audioSource.PlayOneShot(MonoSingleton<AudioManager>.Instance.AudioFiles.IcebucketPickupSound.AudioClip, MonoSingleton<GameManager>.Instance.SfxVolume * MonoSingleton<AudioManager>.Instance.AudioFiles.IcebucketPickupSound.VolumeMultiplier);
			}

			base.PickUp();
		}

		public override void Use()
		{
			if (!this.CanBeUsed())
			{
				return;
			}

			// Child index 1 is taken to be the ice mesh, so the prefab's child order matters here
			// and in Respawn.
			HideIce();
			this._isEmpty = true;

			if (MonoSingleton<AudioManager>.Instance.AudioFiles.IceBucketUseSound.AudioClip != null)
			{
				this._audioSource.PlayOneShot(MonoSingleton<AudioManager>.Instance.AudioFiles.IceBucketUseSound.AudioClip, MonoSingleton<GameManager>.Instance.SfxVolume * MonoSingleton<AudioManager>.Instance.AudioFiles.IceBucketUseSound.VolumeMultiplier);
			}

			Player.PlayerInteractionHandler playerInteractionHandler = MonoSingleton<GameManager>.Instance.Player.Interactions;

			Pool currentPool = playerInteractionHandler.CurrentPool;

			if (currentPool != null)
			{
				this.CoolPool(currentPool);
			}
		}

		public void rotate()
		{
			StartCoroutine(this.rotation());
		}

		/// <summary>
		/// Lifts the bucket one unit, then turns it in 10 steps of -18 degrees, 180 degrees over
		/// about half a second.
		/// </summary>
		private IEnumerator rotation()
		{
			this.transform.Translate(Vector3.up);

			for (var i = 0; i < 10; i++)
			{
				this.transform.Rotate(0, 0, -18);
				yield return new WaitForSeconds(0.05f);
			}
		}

		private void CoolPool(Pool pool)
		{
			if (pool == null)
			{
				Log.Error(Log.Regards.Development, "Pool is null, Fucked up!");
				return;
			}

			pool.Interact(delegate
			              {
				              pool.Heatlevel += this.Tempature;
			              }, false);
		}

		private void HideIce()
		{
			this.transform.GetChild(1).GetComponent<MeshRenderer>().enabled = false;
		}

		public override void Drop()
		{
			if (this._isEmpty)
			{
				// Only an empty bucket starts the respawn timer. A full bucket stays where it was
				// dropped and can be picked up again.
				this._startRespawn = true;
				this._timeDropped = Time.time;
				this.CanBePickedUp = false;
			}

			if (MonoSingleton<AudioManager>.Instance.AudioFiles.IceBucketDropSound.AudioClip != null)
			{
				this._audioSource.PlayOneShot(MonoSingleton<AudioManager>.Instance.AudioFiles.IceBucketDropSound.AudioClip, MonoSingleton<GameManager>.Instance.SfxVolume * MonoSingleton<AudioManager>.Instance.AudioFiles.IceBucketDropSound.VolumeMultiplier);
			}

			base.Drop();
		}

		private void Update()
		{
			// Dropped at time 100 with RespawnDelay 20, the bucket respawns on the first frame
			// after time 120.
			if (this._startRespawn && this._timeDropped + this.RespawnDelay < Time.time)
			{
				this.Respawn();
			}
		}

		private void Respawn()
		{
			this._startRespawn = false;
			// CanBePickedUp is set before SetDefault runs, so the halo and spin come back.
			this.CanBePickedUp = true;
			this._isEmpty = false;
			this.transform.position = this._spawnPosition;
			this.transform.rotation = this._spawnRotation;
			
			this.transform.GetChild(1).GetComponent<MeshRenderer>().enabled = true;
			base.SetDefault();
		}

		public override float GetVolume()
		{
			// Reports only full or empty, with nothing in between.
			return this._isEmpty ? 0 : 100;
		}

		public override AbstractPickupable.PickupableType GetPickupableType()
		{
			return AbstractPickupable.PickupableType.IceBucket;
		}

		public override bool CanBeUsed()
		{
			return MonoSingleton<GameManager>.Instance.Player != null && MonoSingleton<GameManager>.Instance.Player.Interactions.PlayerIsInPool && !this._isEmpty;
		}
	}
}
