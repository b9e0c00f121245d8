/*
 * Keeps an AudioSource's volume matched to the GameManager's music volume or sound-effects volume.
 * In Start it subscribes to one volume event, chosen by IsMusic, and copies the current volume.
 * OnDestroy unsubscribes from the same event as long as the GameManager singleton still exists.
 * IsMusic should therefore not change after Start, or the handler attached in Start would not be
 * removed.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class VolumeUpdater : MonoBehaviour
{
    private AudioSource _audioSource;
    /// <summary>
    /// Decides which of the two volume channels this source follows.
    /// </summary>
    public bool IsMusic = true;

    // Use this for initialization
    private void Start()
    {
        _audioSource = GetComponent<AudioSource>();

        if (IsMusic)
            MonoSingleton<GameManager>.Instance.MusicVolumeChangedEvent +=
                OnMusicVolumeChangedEvent;
        else
            MonoSingleton<GameManager>.Instance.SfxVolumeChangedEvent +=
                OnSfxVolumeChangedEvent;
        // The volume is copied once here, so the source starts at the right level before any
        // change event arrives.
        _audioSource.volume = IsMusic
            ? MonoSingleton<GameManager>.Instance.MusicVolume
            : MonoSingleton<GameManager>.Instance.SfxVolume;
    }

    private void OnDestroy()
    {
        // Unsubscribing is skipped when SingletonIsNull reports that the GameManager is gone, so
        // Instance is not touched during teardown.
        if (!MonoSingleton<GameManager>.SingletonIsNull())
        {
            if (IsMusic)
                MonoSingleton<GameManager>.Instance.MusicVolumeChangedEvent -=
                    OnMusicVolumeChangedEvent;
            else
                MonoSingleton<GameManager>.Instance.SfxVolumeChangedEvent -=
                    OnSfxVolumeChangedEvent;
        }
    }

    private void OnSfxVolumeChangedEvent(float sfxVolume)
    {
        // The null check keeps a late volume event from writing to a source that has already been
        // destroyed.
        if (_audioSource != null) _audioSource.volume = sfxVolume;
    }

    private void OnMusicVolumeChangedEvent(float musicVolume)
    {
        if (_audioSource != null) _audioSource.volume = musicVolume;
    }
}
