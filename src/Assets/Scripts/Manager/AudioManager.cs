/*
 * Plays looping background music and one-shot sound effects using clips from an AudioFiles asset
 * loaded from Resources. Awake adds two AudioSource components to this object, one for music and
 * one for effects, and ties the music volume to GameManager's setting and its change event.
 * SwitchBackgroundMusic and PlaySoundEffect map enum values to AudioClipInfo entries. A music
 * change runs as a coroutine that fades out, swaps the clip and fades back in. OnSingletonDestroy
 * removes the subscription made in Awake.
 */
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Sounds;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Log = PoolPartyPanic.Assets.Scripts.Utils.Log;

namespace PoolPartyPanic.Assets.Scripts.Manager
{
    public class AudioManager : MonoSingleton<AudioManager>
    {
        /// <summary>
        /// Set in Awake, and every clip lookup reads it, so a call made before Awake finds it null.
        /// </summary>
        public AudioFiles AudioFiles { get; private set; }

        private AudioManager()
        {
            
        }

        private AudioSource _sourceMusic;
        /// <summary>
        /// Effects go through PlayOneShot, so several can overlap on this one source; its own
        /// volume stays at 1 and each call passes the real level as the volume scale.
        /// </summary>
        private AudioSource _sourceSfx;
        
        public enum BackgroundMusic
        {
            Menu,
            LevelSelect,
            Tropical,
            Desert,
        }

        public enum SoundEffect
        {
            ButtonNext,
            ButtonPrevious,
            CountDownTick,
            CountDownTock,
            FinalCountDown,
            StarOne,
            StarTwo,
            StarThree,
            FailedStar,
            FinalBumpedStars,
            SatisfactionGoalReached,
            SatisfactionGoalFailed,
        }

        private void Awake()
        {
            // If no resource named Audio exists, Load returns null and later lookups through
            // AudioFiles fail.
            AudioFiles = (AudioFiles) Resources.Load("Audio");
            
            _sourceMusic = gameObject.AddComponent<AudioSource>();
            _sourceMusic.loop = true;
            // Requires GameManager.Instance to be usable during this object's Awake.
            _sourceMusic.volume = GameManager.Instance.MusicVolume;

            _sourceSfx = gameObject.AddComponent<AudioSource>();
            _sourceSfx.loop = false;
            _sourceSfx.volume = 1f;

            GameManager.Instance.MusicVolumeChangedEvent += OnMusicVolumeChangedEvent;
        }
        private void OnMusicVolumeChangedEvent(float musicVolume)
        {
            _sourceMusic.volume = musicVolume;
        }

        private void Update()
        {
            // Camera.main is null when no camera is tagged MainCamera, and the object then keeps
            // its last position.
            if (Camera.main != null)
            {
                transform.position = Camera.main.transform.position;
            }
        }

        /// <summary>
        /// Each call starts its own fade coroutine. The default branch only logs, which leaves the
        /// current music unchanged.
        /// </summary>
        public void SwitchBackgroundMusic(BackgroundMusic music)
        {
            switch (music)
            {
                case BackgroundMusic.Menu:
                    StartCoroutine(SwitchAudioClip(AudioFiles.MenuBackground));
                    break;
                case BackgroundMusic.LevelSelect:
                    StartCoroutine(SwitchAudioClip(AudioFiles.LevelSelectBackground));
                    break;
                case BackgroundMusic.Tropical:
                    StartCoroutine(SwitchAudioClip(AudioFiles.TropicalBackground));
                    break;
                case BackgroundMusic.Desert:
                    StartCoroutine(SwitchAudioClip(AudioFiles.DesertBackground));
                    break;
                default:
                    Log.Error(Log.Regards.Development, "Missing switch label for music. [{0}]", music);
                    break;
            }
        }

        public void PlaySoundEffect(SoundEffect sfx)
        {
            AudioClipInfo soundFile;

            switch (sfx)
            {
                case SoundEffect.ButtonNext:
                    soundFile = AudioFiles.ButtonNext;
                    break;
                case SoundEffect.ButtonPrevious:
                    soundFile = AudioFiles.ButtonPrev;
                    break;
                case SoundEffect.CountDownTick:
                    soundFile = AudioFiles.CountDownTick;
                    break;
                case SoundEffect.CountDownTock:
                    soundFile = AudioFiles.CountDownTock;
                    break;
                case SoundEffect.FinalCountDown:
                    soundFile = AudioFiles.CountDownFinalTick;
                    break;
                case SoundEffect.StarOne:
                    soundFile = AudioFiles.StarOne;
                    break;
                case SoundEffect.StarTwo:
                    soundFile = AudioFiles.StarTwo;
                    break;
                case SoundEffect.StarThree:
                    soundFile = AudioFiles.StarThree;
                    break;
                case SoundEffect.FailedStar:
                    soundFile = AudioFiles.StarFailed;
                    break;
                case SoundEffect.FinalBumpedStars:
                    soundFile = AudioFiles.AllComplete;
                    break;
                case SoundEffect.SatisfactionGoalReached:
                    soundFile = AudioFiles.SatisfactionReached;
                    break;
                case SoundEffect.SatisfactionGoalFailed:
                    soundFile = AudioFiles.SatisfactionFailed;
                    break;
                default:
                    Log.Error(Log.Regards.Development, "Missing switch label for sfx. [{0}]", sfx);
                    return;
            }
            
           // The volume scale is the global effect volume times the clip's own multiplier, so
           // SfxVolume 0.8 with a multiplier of 0.5 plays at 0.4.
           _sourceSfx.PlayOneShot(soundFile.AudioClip, GameManager.Instance.SfxVolume * soundFile.VolumeMultiplier);
        }

        private System.Collections.IEnumerator SwitchAudioClip(AudioClipInfo clipInfo)
        {
            // Lowers the volume by FadeOutTime per second of unscaled time, so the fade still
            // advances when Time.timeScale is 0. For example, a rate of 0.5 starting from volume
            // 1.0 reaches 0.1 after about 1.8 seconds. A start at 0.1 or less skips this loop.
            while (_sourceMusic.volume > 0.1)
            {
                _sourceMusic.volume -= AudioFiles.FadeOutTime * Time.unscaledDeltaTime;

                yield return null;
            }

            _sourceMusic.volume = 0;

            _sourceMusic.clip = clipInfo.AudioClip;
            _sourceMusic.Play();
            
            // Raises the volume toward the music volume times the clip's multiplier, and the last
            // step can pass that target slightly. A target of 0 skips this loop and leaves the
            // track silent.
            while (_sourceMusic.volume < GameManager.Instance.MusicVolume * clipInfo.VolumeMultiplier)
            {
                _sourceMusic.volume += AudioFiles.FadeOutTime * Time.unscaledDeltaTime;

                yield return null;
            }
        }

        protected override void OnSingletonDestroy()
        {
            // Instance is read only while GameManager reports that it still exists.
            if (!GameManager.SingletonIsNull())
            {
                GameManager.Instance.MusicVolumeChangedEvent -= OnMusicVolumeChangedEvent;
            }
        }
    }
}
