/*
 * Builds one AudioFiles asset in code and registers it as the "Audio" resource. Reflection gives
 * each public AudioClipInfo field of AudioFiles a clip named after that field. Each
 * PlayerAnimationEvent and GuestAnimationEvent value then gets one list entry holding a single
 * clip named after that value. Clip is the one place these clips are made.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PoolPartyPanic.Assets.Scripts.Sounds;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Host
{
    /// <summary>
    /// The "Audio" resource: the AudioFiles asset, with a named placeholder clip for every sound.
    /// </summary>
    public static class AudioAssets
    {
        public static void Register()
        {
            AudioFiles audio = ScriptableObject.CreateInstance<AudioFiles>();
            // GetFields() with no flags sees only public fields, and fields of any other type are
            // left as CreateInstance made them.
            foreach (FieldInfo field in typeof(AudioFiles).GetFields())
            {
                if (field.FieldType == typeof(AudioClipInfo))
                {
                    field.SetValue(audio, Clip(field.Name));
                }
            }
            audio.FadeOutTime = 1f;

            audio.PlayerAnimationEvents = new List<PlayerAnimationEventInfo>();
            // There is one entry per enum value, so a value added to either enum gets a clip here
            // with no other change.
            foreach (PlayerAnimationEvent animationEvent in Enum.GetValues(typeof(PlayerAnimationEvent)))
            {
                audio.PlayerAnimationEvents.Add(new PlayerAnimationEventInfo
                {
                    PlayerAnimationEvent = animationEvent,
                    AudioClipInfos = new List<AudioClipInfo> { Clip(animationEvent.ToString()) }
                });
            }
            audio.GuestAnimationEventInfos = new List<GuestAnimationEventInfo>();
            foreach (GuestAnimationEvent animationEvent in Enum.GetValues(typeof(GuestAnimationEvent)))
            {
                audio.GuestAnimationEventInfos.Add(new GuestAnimationEventInfo
                {
                    GuestAnimationEvent = animationEvent,
                    AudioClipInfos = new List<AudioClipInfo> { Clip(animationEvent.ToString()) }
                });
            }
            Resources.Register("Audio", audio);
        }

        private static AudioClipInfo Clip(string name)
        {
            return new AudioClipInfo { AudioClip = Build.Clip(name) };
        }
    }
}
