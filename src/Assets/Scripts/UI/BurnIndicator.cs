/*
 * Places a screen-edge marker for each burning guest who is off camera. Each frame, Update first
 * creates markers for newly burning living guests. It then moves or hides every marker based on
 * where its guest appears in the viewport. Finally it destroys markers whose guest object has been
 * destroyed. All three steps share one guest-keyed dictionary, and removals are queued in a list
 * so the dictionary is never changed while it is being enumerated.
 */
namespace PoolPartyPanic.Assets.Scripts.UI
{
	using System;
	using System.Collections.Generic;

	using PoolPartyPanic.Assets.Scripts.Guest;
	using PoolPartyPanic.Assets.Scripts.Manager;
	using PoolPartyPanic.Assets.Scripts.Utils;

	using UnityEngine;

	using Log = PoolPartyPanic.Assets.Scripts.Utils.Log;

	[RequireComponent(typeof(Canvas))]
	[Obsolete("This object should be replaced by the minimap")]
	internal class BurnIndicator : MonoBehaviour
	{
		[SerializeField]
		private GameObject _indicatorPrefab;

		/// <summary>
		/// Holds one marker per guest. A marker stays here after its guest's fire goes out and is
		/// only hidden; it is removed once the guest object is destroyed.
		/// </summary>
		private Dictionary<Guest, RectTransform> _indicators;

		private List<Guest> _guests;
		/// <summary>
		/// Keys found destroyed during ShowIndicators are removed afterwards in CleanUpIndicators,
		/// because removing them inside the foreach would invalidate the enumerator.
		/// </summary>
		private List<Guest> _deadGuestKeys;

		private Camera _gameCamera;
		/// <summary>
		/// Half the marker's size as a fraction of the screen; for example, a 64 px wide marker on
		/// a 1280 px screen gives 64 / 1280 / 2 = 0.025.
		/// </summary>
		private Vector2 _padding;

		private void Start()
		{
			Log.Warn(
				Log.Regards.Design,
				"BurnIndicators are still used in this level. They should be removed");

			if (Camera.main)
			{
				this._gameCamera = Camera.main;
				this.GetComponent<Canvas>().worldCamera = this._gameCamera;
			}
			else
			{
				Log.Warn(Log.Regards.Design, "Main camera tag missing on camera");
			}

			this._indicators = new Dictionary<Guest, RectTransform>();
			this._deadGuestKeys = new List<Guest>();

			var rect = this._indicatorPrefab.GetComponent<RectTransform>();
			this._padding = new Vector2(
				rect.rect.width / Screen.width / 2f,
				rect.rect.height / Screen.height / 2f);
		}

		private void Update()
		{
			this.CollectBurnedGuests();
			this.ShowIndicators();
			this.CleanUpIndicators();
		}

		private void CollectBurnedGuests()
		{
			// Cache list of guests
			this._guests = GuestManager.Instance.LivingGuests;

			foreach (var guest in this._guests)
			{
				// Skipping guests that already have a marker keeps duplicate keys away from
				// Dictionary.Add.
				if (!this._indicators.ContainsKey(guest) && guest.IsOnFire)
				{
					this.AddIndicator(guest);
				}
			}
		}

		private void AddIndicator(Guest guest)
		{
			var indicatorObject = UnityEngine.Object.Instantiate(this._indicatorPrefab);
			indicatorObject.transform.SetParent(this.transform, false);

			var indicator = indicatorObject.GetComponent<RectTransform>();
			this._indicators.Add(guest, indicator);
		}

		private void ShowIndicators()
		{
			foreach (var pair in this._indicators)
			{
				var guest = pair.Key;
				var indicator = pair.Value;

				// Unity's overloaded equality makes a destroyed guest compare equal to null even
				// though the key reference is still in the dictionary.
				if (guest == null)
				{
					this._deadGuestKeys.Add(guest);
					continue;
				}

				this.HandleIndicationUpdate(guest, indicator);
			}
		}

		private void HandleIndicationUpdate(Guest guest, RectTransform indicator)
		{
			// Cache the indicator's gameObject
			var indicatorObject = indicator.gameObject;

			if (this.OutOfView(guest) && guest.IsOnFire)
			{
				if (!indicatorObject.activeSelf)
				{
					indicatorObject.SetActive(true);
				}

				this.PositionIndicator(guest, indicator);
			}
			else
			{
				if (indicatorObject.activeSelf)
				{
					indicatorObject.SetActive(false);
				}
			}
		}

		private bool OutOfView(Guest guest)
		{
			var canvasPosition = this.GetCanvasPosition(guest.transform.position);

			// Viewport coordinates run from 0 to 1 across the screen, and z <= 0 means the point
			// is behind the camera, which also counts as out of view.
			var outOfView = !(canvasPosition.x > 0f && canvasPosition.x < 1f
				&& canvasPosition.y > 0f && canvasPosition.y < 1f && canvasPosition.z > 0f);

			return outOfView;
		}

		private Vector3 GetCanvasPosition(Vector3 position)
		{
			return this._gameCamera.WorldToViewportPoint(position);
		}

		private void PositionIndicator(Guest guest, RectTransform indicator)
		{
			Vector2 targetPos = this.GetCanvasPosition(guest.transform.position);

			// Set coordinate in bounds
			targetPos.x = Mathf.Clamp(targetPos.x, this._padding.x, 1 - this._padding.x);
			// Clamping by half the marker size keeps the whole marker on screen; with a padding of
			// 0.025, an x of 1.3 becomes 0.975.
			targetPos.y = Mathf.Clamp(targetPos.y, this._padding.y, 1 - this._padding.y);

			indicator.anchorMin = targetPos;
			indicator.anchorMax = targetPos;
		}

		private void CleanUpIndicators()
		{
			foreach (var guest in this._deadGuestKeys)
			{
				var indicatorObject = this._indicators[guest].gameObject;
				this._indicators.Remove(guest);
				Destroy(indicatorObject);
			}

			this._deadGuestKeys.Clear();
		}
	}
}
