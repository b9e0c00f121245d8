namespace PoolPartyPanic.Assets.Scripts.UI.Hud
{
	using System.Collections;

	using PoolPartyPanic.Assets.Scripts.Manager;
	using PoolPartyPanic.Assets.Scripts.Manager.Event;
	using PoolPartyPanic.Assets.Scripts.Utils;

	using UnityEngine;
	using UnityEngine.UI;

	using Log = PoolPartyPanic.Assets.Scripts.Utils.Log;

	[RequireComponent(typeof(AudioSource))]
	public class CountdownTimer : MonoBehaviour
	{
		public delegate void OnStartEventHandler();

		public event OnStartEventHandler StartEvent;

		[SerializeField]
		private Image _image;
		[SerializeField]
		private Sprite _one;
		[SerializeField]
		private Sprite _two;
		[SerializeField]
		private Sprite _three;
		[SerializeField]
		private Sprite _go;

		private AudioSource _timerSound;

		private bool _gameStarted;

		private RectTransform _imageRect;

		/// <summary>
		/// Scale added to the number image every frame while it grows.
		/// </summary>
		[Range(0.01f, 0.09f)] public float TimerImageStepSize = 0.02f;

		/// <summary>
		/// Seconds the "Go" image stays visible after StartEvent.
		/// </summary>
		[Range(1f, 3f)] public float StartOnScreenDuration = 1.8f;

		private void Awake()
		{
			GameTimeEventManager.Instance.DayStartedEvent += this.OnDayStartedEvent;

			this._timerSound = this.GetComponent<AudioSource>();
			if (this._timerSound == null)
			{
				Log.Warn(Log.Regards.Design, "Camera is missing Audio file!");

				// Possible call back since you dont need to wait for the timer.
				if (this.StartEvent != null)
				{
					this.StartEvent();
				}

				return;
			}

			this._timerSound.volume = GameManager.Instance.SfxVolume;
			this._timerSound.playOnAwake = false;
			this._timerSound.Stop();

			this._imageRect = this._image.GetComponent<RectTransform>();
			// Every number starts at half size and grows from there; TimerNumber resets to this
			// same scale.
			this._imageRect.localScale = new Vector3(0.5f, 0.5f);
			this._image.gameObject.SetActive(true);

			GameManager.Instance.PauseStateChangedEvent += this.OnPauseStateChangedEvent;
			GameManager.Instance.SfxVolumeChangedEvent += this.OnSfxVolumeChangedEvent;

			this.StartCoroutine(this.StartTimer());
		}

		private void OnSfxVolumeChangedEvent(float sfxVolume)
		{
			this._timerSound.volume = sfxVolume;
		}

		private void OnPauseStateChangedEvent(bool isPaused)
		{
			// Once the countdown has finished, pausing no longer touches the countdown sound.
			if (this._gameStarted)
			{
				// Do nothing if the game was started.
				return;
			}

			if (isPaused)
			{
				this._timerSound.Pause();
			}
			else
			{
				this._timerSound.Play();
			}
		}

		private void OnDayStartedEvent()
		{
		}

		private IEnumerator StartTimer()
		{
			// Wait until the screen has scaled (due to menu's fading)
			yield return new WaitForEndOfFrame();

			// Wait until the menu items are gone
			yield return new WaitUntil(() => !GameManager.Instance.Paused);

			// -> 3 -> 2 -> 1 -> Go -> [x] sec
			if (SceneManager.Instance.CurrentSceneInfo.IsTutorial)
			{
				// No countdown for tutorials.
				if(this.StartEvent != null)
				{
					this.StartEvent();
				}
				GameManager.Instance.Player.InputController.CheckInput = true;
				this._image.gameObject.SetActive(false);
				this._gameStarted = true;
				this._timerSound.Stop();
				yield break;
			}

			this._timerSound.Play();

			// 3
			this.StartCoroutine(this.TimerNumber(this._three));
			// Each step waits 1 s, matching the 1 s growth loop in TimerNumber, so each number
			// stops growing as the next replaces it.
			yield return new WaitForSeconds(1f);

			// 2
			this.StartCoroutine(this.TimerNumber(this._two));
			yield return new WaitForSeconds(1f);

			// 1
			this.StartCoroutine(this.TimerNumber(this._one));
			yield return new WaitForSeconds(1f);

			// Go
			this.StartCoroutine(this.TimerNumber(this._go));
			// Set before StartEvent is raised, so from here on pause changes leave the sound
			// alone.
			this._gameStarted = true;

			// Callback to start guests etc.
			if (this.StartEvent != null)
			{
				this.StartEvent();
			}

			yield return new WaitForSeconds(this.StartOnScreenDuration);
			this._image.gameObject.SetActive(false);
		}

		private IEnumerator TimerNumber(Sprite sprite)
		{
			float startTime = Time.time;
			this._image.sprite = sprite;
			this._imageRect.localScale = new Vector3(0.5f, 0.5f);

			/* We need to wait to the end of the frame, because otherwise
			the calculation of the size of the item would still be based
			on the old sprite */
			yield return new WaitForEndOfFrame();

			// Growth is per frame, so the final size depends on frame rate: at 60 fps, 60 x 0.02
			// adds 1.2, ending near 1.7.
			while (startTime + 1 > Time.time)
			{
				// Wait until the player can take total control.
				yield return new WaitUntil(() => !GameManager.Instance.Paused);

				this._imageRect.localScale += new Vector3(this.TimerImageStepSize, this.TimerImageStepSize);

				yield return new WaitForEndOfFrame();
			}
		}

		private void OnDestroy()
		{
			// The managers may already be gone when this object is destroyed during teardown.
			if (!GameTimeEventManager.SingletonIsNull())
			{
				GameTimeEventManager.Instance.DayStartedEvent -= this.OnDayStartedEvent;
			}

			if (GameManager.SingletonIsNull())
			{
				return;
			}

			GameManager.Instance.PauseStateChangedEvent -= this.OnPauseStateChangedEvent;
			GameManager.Instance.SfxVolumeChangedEvent -= this.OnSfxVolumeChangedEvent;
		}
	}
}
