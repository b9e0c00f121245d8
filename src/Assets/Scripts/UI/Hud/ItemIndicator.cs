/*
 * Shows the item the player holds and the alarm tool's cooldown. Set shows the volume slider and
 * picks the icon for the pickup's type from the serialized list. UnSet hides the slider and
 * restores the action tool icon. Every LateUpdate redraws the cooldown fill from the last
 * alarm-use event and, while an item is held, sets the slider from the item's volume.
 */
namespace PoolPartyPanic.Assets.Scripts.UI.Hud
{
	using System.Collections.Generic;

	using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
	using PoolPartyPanic.Assets.Scripts.Manager;
	using PoolPartyPanic.Assets.Scripts.Manager.Event;
	using PoolPartyPanic.Assets.Scripts.Player.PlayerAlarmTools;
	using PoolPartyPanic.Assets.Scripts.Utils;

	using UnityEngine;
	using UnityEngine.UI;

	public class ItemIndicator : MonoBehaviour
	{
		[SerializeField]
		[Header("Action Tool")]
		private Image _icon;
		[SerializeField]
		private Slider _volumeSlider;
		public List<Indicator> Pickupables;
		public Sprite ActionToolIcon;

		[SerializeField]
		[Header("Alarm Tool")]
		private Image _alarmTimer;
		/// <summary>
		/// Time.time of the last alarm use. It stays 0 until the first use, so early in a scene the
		/// cooldown fill can show as still running.
		/// </summary>
		private float _alarmUsedTime;

		private Dictionary<AbstractPickupable.PickupableType, Sprite> _icons;
		private AbstractPickupable _currentItem;

		#region DelPump Variables
		private Dictionary<AbstractPickupable.PickupableType, Sprite> _pickupables;
		#endregion

		private void Start()
		{
			this.LoadIcons();
			this.SetDefaultIcon();
			PlayerEventManager.Instance.PlayerUsesAlarmToolEvent += this.OnPlayerUsesAlarmToolEvent;
		}

		private void OnPlayerUsesAlarmToolEvent(Player.Player player, AbstractPlayerAlarmTool alarmTool)
		{
			this._alarmUsedTime = Time.time;
		}

		private void LoadIcons()
		{
			this._icons = new Dictionary<AbstractPickupable.PickupableType, Sprite>();
			this.Pickupables.ForEach((indicator) =>
			{
				// If a Type appears twice, Dictionary.Add throws, which aborts Start before the
				// default icon is set.
				this._icons.Add(indicator.Type, indicator.Icon);
			});
		}

		private void SetDefaultIcon()
		{
			if (this._icon == null || this._volumeSlider == null)
			{
				return;
			}
			this._volumeSlider.gameObject.SetActive(false);
			this._icon.sprite = this.ActionToolIcon;
		}

		public void Set(AbstractPickupable item)
		{
			this._volumeSlider.gameObject.SetActive(true);
			this._currentItem = item;
			this.SetIcon(item.GetPickupableType());
		}

		public void UnSet()
		{
			this._currentItem = null;
			this.SetDefaultIcon();
		}

		private void SetIcon(AbstractPickupable.PickupableType type)
		{
			if (this._icon == null)
			{
				return;
			}
			if (this._icons.ContainsKey(type))
			{
				this._icon.sprite = this._icons[type];
			}
			else
			{
				Log.Warn(Log.Regards.Design, "No icon set for pickup : {0}", this);
			}
		}

		private void LateUpdate()
		{
			this.ShowTimer();

			if (this._currentItem == null)
			{
				return;
			}

			this.ShowVolume();
		}

		private void ShowTimer()
		{
			// Remaining cooldown equals use time plus wait time minus now; for example, a use at
			// 100 s with a 10 s wait leaves 6 at 104 s.
			var time =  this._alarmUsedTime - Time.time;
			time += SceneManager.Instance.CurrentSceneInfo.PlayerConfig.AlarmToolWaitTime;
			if (time > 0)
			{
				// The arguments ask for the remaining time to be mapped from 0..wait onto 1..0.
				this._alarmTimer.fillAmount =
					Calculator.Map(
						time,
						0,
						SceneManager.Instance.CurrentSceneInfo.PlayerConfig.AlarmToolWaitTime,
						1,
						0);
				return;
			}

			this._alarmTimer.fillAmount = 1;
		}

		private void ShowVolume()
		{
			if (this._volumeSlider == null)
			{
				return;
			}
			// Dividing by 100 means a volume of 75 sets the slider value to 0.75.
			this._volumeSlider.value = this._currentItem.GetVolume() / 100f;
		}

		private void OnDestroy()
		{
			if (PlayerEventManager.SingletonIsNull())
			{
				return;
			}

			PlayerEventManager.Instance.PlayerUsesAlarmToolEvent -= this.OnPlayerUsesAlarmToolEvent;
		}
	}

	[System.Serializable]
	public class Indicator
	{
		public AbstractPickupable.PickupableType Type;
		public Sprite Icon;
	}
}
