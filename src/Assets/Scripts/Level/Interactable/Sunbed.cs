/*
 * Sunbed that guests may rest on and that a player can target when it is occupied. It registers
 * with ChairManager and listens for any player interactable use. When this sunbed's parasol is
 * opened, or any use happens while it is unoccupied, a set Guest receives a satisfaction event.
 * Trigger contact lets walking guests rest by chance, and for players it swaps an outline shader
 * on material 1 and sets or clears the player's current interactable. CloseParasol drives the
 * linked Parasol shut on a guest's behalf.
 */
using UnityEngine;

using PoolPartyPanic.Assets.Scripts.Guest.State.States;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player.Controls;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Level.Interactable
{
	public class Sunbed : AbstractInteractable
	{
		public Parasol Parasol;
		public Transform GuestStartAnimTransform;
		/// <summary>
		/// Original shader of material 1, captured once before the outline shader first replaces
		/// it, so later restores bring back the first shader.
		/// </summary>
		public Shader SaveShader { get; private set; }

		public bool IsOccupied { get; set; }
		public Guest.Guest Guest { get; set; }

		/// <summary>
		/// Backs CanInteract and is never changed in this class, so the sunbed always reports as
		/// usable.
		/// </summary>
		private bool isUsable = true;

		private void Start()
		{
			MonoSingleton<ChairManager>.Instance.AddToList(this);

			// Paired with the unsubscribe in OnDestroy. Without that, the event would keep calling
			// a destroyed sunbed.
			MonoSingleton<PlayerEventManager>.Instance.PlayerUsesInteractableEvent += this.OnPlayerOpensParasol;
		}

		private void OnPlayerOpensParasol(Player.Player player, AbstractInteractable interactable)
		{
			// Returns early only when the sunbed is occupied and the used interactable is not its
			// parasol. An unoccupied sunbed goes on to the Guest check for any interactable used.
			if (this.IsOccupied && this.Parasol != interactable)
			{
				return;
			}

			if (this.Guest == null)
			{
				return;
			}

			MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(
				this.Guest,
				MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.OpenParaol);
		}

		private void OnTriggerStay(Collider other)
		{
			if (other.CompareTag("Player"))
			{
				var player = other.GetComponent<Player.Player>();

				// An occupied sunbed outlines itself and becomes the target only for a player with
				// no other target and not on the MouseOnly scheme. This check runs every physics
				// step while the player stays in the trigger.
				if (this.IsOccupied)
				{
					if (player == null || player.Interactions.Interactable != null)
					{
						return;
					}

					if(MonoSingleton<GameManager>.Instance.CurrentControlSchemeInfo.ControlScheme.Equals(ControlScheme.MouseOnly))
					{
						return;
					}

					if (SaveShader == null)
						SaveShader = GetComponent<Renderer>().materials[1].shader;
					GetComponent<Renderer>().materials[1].shader = Shader.Find("Outlined/Silhouetted Bumped Diffuse");
					player.Interactions.Interactable = this;
					return;
				}
			
				// Once the sunbed is free, a player still targeting it gets the original shader
				// back and loses the target.
				if (player != null && player.Interactions.Interactable == this)
				{
					if (SaveShader != null)
					    GetComponent<Renderer>().materials[1].shader = SaveShader;
					player.Interactions.Interactable = null;
				}
			}
		}

		protected override void OnTriggerEnter(Collider other)
		{
			if (other.CompareTag("Guest") && !IsOccupied)
			{
				var guest = other.GetComponent<Guest.Guest>();

				if (guest == null)
				{
					return;
				}

				var random = new System.Random();

				// Next(100) returns 0 to 99, so a configured chance of 30 lets values 0 to 29
				// through, a 30 percent chance each time a guest enters.
				if (random.Next(100)
					< MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.ChanceRestingOnChairWhenWalkingBy)
				{
					guest.StateController.OverrideCurrentState(new RestingOnSunbedState(false));
				}
			}
			else if (other.CompareTag("Player") && other.GetComponent<Player.Player>() != null)
			{
				MonoSingleton<PlayerEventManager>.Instance.FirePlayerEntersInteractableTriggerEvent(other.GetComponent<Player.Player>(), this);
			}
		}

		protected override void OnTriggerExit(Collider other)
		{
			if (other.CompareTag("Player"))
			{
				var player = other.GetComponent<Player.Player>();

				if (player != null)
				{
					MonoSingleton<PlayerEventManager>.Instance.FirePlayerLeavesInteractableTriggerEvent(player, this);
				}

				if (player != null && player.Interactions.Interactable == this)
				{
					if (SaveShader != null)
					    GetComponent<Renderer>().materials[1].shader = SaveShader;
					player.Interactions.Interactable = null;
				}
			}
		}

		public override void Interact(System.Action action, bool isPhysical = false)
		{
			action();
		}

		public void CloseParasol()
		{
			if (Parasol != null)
			{
				// Closing happens inside the action handed to the parasol's Interact. It acts only
				// while the parasol is Open and its wait time since the last interaction has
				// passed.
				Parasol.Interact(delegate
				                	{
					                	if (Parasol.CurrentState != Parasol.ParasolState.Open)
					                	{
						                	return;
					                	}

					                	if (Parasol.LastTimeInteractedWith + Parasol.InteractionWaitTime < Time.time)
					                	{
						                	Parasol.LastTimeInteractedWith = Time.time;
						                	// The parasol is known to be Open here, so this toggle
						                	// always sets it to Closed.
						                	Parasol.CurrentState = Parasol.CurrentState.Equals(Parasol.ParasolState.Closed) ? Parasol.ParasolState.Open : Parasol.ParasolState.Closed;
						                	MonoSingleton<GuestEventManager>.Instance.FireGuestClosesParasolEvent(Guest, Parasol);
						                	Parasol.Animator.SetTrigger("SwapMesh");

						                	if (Parasol.AudioSource != null && Parasol.ClosingSound != null)
						                	{
							                	Parasol.AudioSource.clip = Parasol.ClosingSound;
												Parasol.AudioSource.volume = MonoSingleton<GameManager>.Instance.SfxVolume;
							                	Parasol.AudioSource.Play();
						                	}
					                	}
				                	}, false);
			}
		}

		public override bool CanInteract()
		{
			return this.isUsable;
		}

		public override AbstractInteractable.InteractableType GetInteractableType()
		{
			return AbstractInteractable.InteractableType.Sunbed;
		}

		private void OnDestroy()
		{
			// Skips unsubscribing when the event manager singleton is already gone, for example
			// during teardown.
			if (MonoSingleton<PlayerEventManager>.SingletonIsNull())
			{
				return;
			}

			MonoSingleton<PlayerEventManager>.Instance.PlayerUsesInteractableEvent -= this.OnPlayerOpensParasol;
		}
	}
}
