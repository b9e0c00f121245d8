// Stand-in for the Unity engine, not Unity's code: AudioClip (a name) and AudioSource, which writes "♪ <clip> volume <v>" for each clip it starts.
using System;
using System.Globalization;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // stand-in: Unity makes clips from asset files; the host makes named placeholders.
        public AudioClip()
        {
        }
    }

    public class AudioSource : Behaviour
    {
        private float _volume = 1f;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;

        public float volume
        {
            get { return _volume; }
            set { _volume = Math.Clamp(value, 0f, 1f); }
        }

        public void Play()
        {
            Sound(clip, volume);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            Sound(clip, volume * volumeScale);
        }

        public void Stop()
        {
        }

        public void Pause()
        {
        }

        private void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        private static void Sound(AudioClip clip, float volume)
        {
            if (clip != null)
            {
                Console.Out.WriteLine("♪ " + clip.name + " volume " + volume.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
