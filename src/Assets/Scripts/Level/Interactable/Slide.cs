/*
 * Moves a character along a slide path while hiding it and taking it out of physics, then hands
 * control back. A player touching the trigger fires the enter event and starts the DoSlide
 * coroutine. The coroutine first hides renderers, turns off enabled colliders and makes the body
 * kinematic. It then steps the character from one SlideTransforms point to the next each frame and
 * later restores exactly what it switched off. Players and guests get their own slide flags and
 * events set on the way in and out.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using PoolPartyPanic.Assets.Scripts.Guest.State.States;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Level.Interactable
{
	[RequireComponent(typeof(SphereCollider))]
	public class Slide : AbstractInteractable
	{
		/// <summary>
		/// Ordered path points. The character is snapped to each point in turn, so fewer than two
		/// points means no movement at all.
		/// </summary>
		public List<Transform> SlideTransforms;
		/// <summary>
		/// Fraction of the current segment covered per second, not units per second. At 0.5, a 4
		/// unit segment moves 2 units a second and takes 2 seconds, so each segment lasts about
		/// 1/value seconds whatever its length.
		/// </summary>
		public float SlideMovementPerSecond = 1f;
		/// <summary>
		/// -1 restores the character after the last segment. A value k restores it on arrival at
		/// SlideTransforms[k], so the rest of the ride is visible.
		/// </summary>
		public int ShowCharacterFromTransformIndex = -1;

		public override void Interact(System.Action action, bool physical = false)
		{
			action.Invoke();
		}

		public override bool CanInteract()
		{
			return true;
		}

		protected override void OnTriggerEnter(Collider other)
		{
			if (other.CompareTag("Player"))
			{
				// The enter event fires before the slide starts, so listeners see the player at
				// the trigger before it is hidden.
				MonoSingleton<PoolPartyPanic.Assets.Scripts.Manager.Event.PlayerEventManager>.Instance.FirePlayerEntersInteractableTriggerEvent(other.GetComponent<Player.Player>(), this);
				StartCoroutine(this.DoSlide(other.gameObject));
			}
		}

		protected override void OnTriggerExit(Collider other)
		{
			if (other.CompareTag("Player"))
			{
				var player = other.GetComponent<Player.Player>();

				if (player == null)
				{
					return;
				}

				MonoSingleton<PoolPartyPanic.Assets.Scripts.Manager.Event.PlayerEventManager>.Instance.FirePlayerLeavesInteractableTriggerEvent(player, this);

				// Only clears the player's interactable if it still points at this slide, so a
				// newer target is left alone.
				if (player.Interactions.Interactable == this)
				{
					player.Interactions.Interactable = null;
				}
			}
		}

		public override AbstractInteractable.InteractableType GetInteractableType()
		{
			return AbstractInteractable.InteractableType.Slide;
		}

		/// <summary>
		/// The collider list returned by the disable step must be passed back to the re-enable
		/// step, so only the colliders this slide turned off are turned back on.
		/// </summary>
		public IEnumerator DoSlide(GameObject characterObject)
		{
			var collidersToEnableLater = this.DisableCharacterObjectComponents(characterObject);

			for (var i = 0; i < this.SlideTransforms.Count - 1; i++)
			{
				var currentSlidePoint = this.SlideTransforms[i];

				var nextTransform = this.SlideTransforms[i + 1];

				var differenceBetweenCurrentAndNextSlidePoint = nextTransform.position - currentSlidePoint.position;

				var distanceBetweenCurrentAndNextSlidePoint = Vector3.Distance(nextTransform.position, currentSlidePoint.position);

				var characterDistanceMoved = 0f;

				// Snapping to the segment start removes any overshoot from the previous segment's
				// last step.
				characterObject.transform.position = currentSlidePoint.position;

				while (characterDistanceMoved < distanceBetweenCurrentAndNextSlidePoint)
				{
					// While the game is paused the loop waits one frame at a time without moving
					// or counting distance.
					if (MonoSingleton<GameManager>.Instance.Paused)
					{
						yield return null;
						continue;
					}

					var newPosition = characterObject.transform.position + differenceBetweenCurrentAndNextSlidePoint * (this.SlideMovementPerSecond * Time.deltaTime);

					// Distance is summed from the real step lengths, so the loop ends on the first
					// frame the total reaches or passes the segment length.
					characterDistanceMoved += Vector3.Distance(
						characterObject.transform.position,
						newPosition);

					characterObject.transform.position = newPosition;

					yield return null;
				}

				yield return null;

				// For ShowCharacterFromTransformIndex = 3, this matches when i is 2, the segment
				// ending at point 3.
				if (this.ShowCharacterFromTransformIndex - 1 == i)
				{
					this.ReEnableCharacterObjectComponents(collidersToEnableLater, characterObject);
				}
			}

			yield return null;

			if (this.ShowCharacterFromTransformIndex == -1)
			{
				this.ReEnableCharacterObjectComponents(collidersToEnableLater, characterObject);
			}
		}

		/// <summary>
		/// Returns only colliders that were enabled at the start, so colliders that were already
		/// off stay off after the slide. Only colliders on the root object are touched, not those
		/// on children.
		/// </summary>
		private List<Collider> DisableCharacterObjectComponents(GameObject characterObject)
		{
			// The player and guest steps each return early when that component is missing, so one
			// character object can be either kind.
			this.CheckAndSetPlayerOnSlide(characterObject, true);

			this.CheckAndSetGuestOnSlide(characterObject, true);

			this.SetRenderer(characterObject, false);

			this.SetNestedMeshVisibility(characterObject, false);

			var allColliders =
				characterObject.GetComponents<Collider>()
					.Where(collider => collider.enabled)
					.ToList();

			allColliders.ForEach(c => c.enabled = false);

			this.CheckAndSetRigidbodyKinematic(characterObject, true);

			return allColliders;
		}

		private void ReEnableCharacterObjectComponents(
			List<Collider> collidersToEnableLater,
			GameObject characterObject)
		{
			this.CheckAndSetPlayerOnSlide(characterObject, false);

			this.CheckAndSetGuestOnSlide(characterObject, false);

			this.SetRenderer(characterObject, true);

			this.SetNestedMeshVisibility(characterObject, true);

			collidersToEnableLater.ForEach(c => c.enabled = true);

			this.CheckAndSetRigidbodyKinematic(characterObject, false);
		}

		private void CheckAndSetPlayerOnSlide(GameObject characterObject, bool onSlide)
		{
			var player = characterObject.GetComponent<Player.Player>();

			if (player == null)
			{
				return;
			}

			// Cleared both on entering and on leaving, so the slide never stays as the player's
			// target.
			player.Interactions.Interactable = null;

			if (onSlide)
			{
				player.PlayerState.SetMovementStopped(true);

				MonoSingleton<PoolPartyPanic.Assets.Scripts.Manager.Event.PlayerEventManager>.Instance.FirePlayerUsesInteractableEvent(player, this);

				player.PlayerState.IsOnSlide = onSlide;
			}
			else
			{
				MonoSingleton<PoolPartyPanic.Assets.Scripts.Manager.Event.PlayerAnimationEventManager>.Instance.FirePlayerLeavesSlideEvent(player, this);
				MonoSingleton<PoolPartyPanic.Assets.Scripts.Manager.Event.PlayerAnimationEventManager>.Instance.FirePlayerStoppedUsingInteractableEvent(player, this);
			}
		}

		private void CheckAndSetGuestOnSlide(GameObject characterObject, bool onSlide)
		{
			var guest = characterObject.GetComponent<Guest.Guest>();

			if (guest == null)
			{
				return;
			}

			if (!onSlide)
			{
				guest.Animator.SetTrigger("doLeaveSlide");
			}

			// A guest that is not in UseSlideState throws InvalidCastException here. It is caught
			// and logged, and the slide still runs.
			try
			{
				((UseSlideState)guest.StateController.CurrentState).IsOnSlide = onSlide;
			}
			catch (System.InvalidCastException)
			{
				Log.Info(Log.Regards.Development, "{0} state is not useSlideState", guest);
			}
		}

		private void SetRenderer(GameObject characterObject, bool shouldRender)
		{
			// Only the first SkinnedMeshRenderer found is switched. Plain MeshRenderers are
			// handled by SetNestedMeshVisibility.
			var skinnedMeshRenderer = characterObject.GetComponentInChildren<SkinnedMeshRenderer>();

			if (skinnedMeshRenderer != null)
			{
				skinnedMeshRenderer.enabled = shouldRender;
			}
		}

		private void CheckAndSetRigidbodyKinematic(GameObject characterObject, bool isKinematic)
		{
			var rigidbody = characterObject.GetComponent<Rigidbody>();

			if (rigidbody != null)
			{
				rigidbody.isKinematic = isKinematic;
			}
		}

		private void SetNestedMeshVisibility(GameObject characterObject, bool shouldBeVisible)
		{
			var characterObjectTransform = characterObject.transform;

			var allMeshes = characterObjectTransform.RecursiveGetComponentInChildren<MeshRenderer>();

			if (allMeshes == null)
			{
				return;
			}

			foreach (var meshRenderer in allMeshes)
			{
				meshRenderer.enabled = shouldBeVisible;
			}
		}
	}
}
