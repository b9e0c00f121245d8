/*
 * Registers itself as the HUD with HudManager in Awake and points its canvas at the main camera.
 * It exposes guest satisfaction read from the assigned satisfaction meter, and caches the Light on
 * a scene object named "Sun".
 */
namespace PoolPartyPanic.Assets.Scripts.UI.Hud
{
	using PoolPartyPanic.Assets.Scripts.Manager;
	using PoolPartyPanic.Assets.Scripts.Utils;

	using UnityEngine;

	using Log = PoolPartyPanic.Assets.Scripts.Utils.Log;

	[RequireComponent(typeof(Canvas))]
	public class Hud : MonoBehaviour
	{
		public ItemIndicator ItemIndicator;

		[SerializeField]
		private SunIntencityMeter _sunIntencity;

		[SerializeField]
		private SatisfactionMeter _satisfactionMeter;

		private Light _sunlight;

		public float GuestSatisfaction
		{
			get
			{
				return this._satisfactionMeter.GetSatisfaction();
			}
		}

		private void Awake()
		{
			this.SetupObjects();

			HudManager.Instance.Hud = this;

			var canvas = this.GetComponent<Canvas>();
			canvas.worldCamera = Camera.main;
		}

		private void SetupObjects()
		{
			GameObject sun = GameObject.Find("Sun");
			if (sun != null)
			{
				this._sunlight = sun.GetComponent<Light>();
				if (this._sunlight == null)
				{
					// This is reached only when a "Sun" object exists but has no Light; if the
					// object itself is missing, nothing is logged.
					Log.Error(Log.Regards.Design, "Sun could not be found");
				}
			}
		}
	}
}
