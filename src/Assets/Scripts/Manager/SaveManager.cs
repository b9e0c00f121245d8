/*
 * Wraps Unity PlayerPrefs with typed getters and setters that take defaults, and with properties
 * for the game's settings. Booleans are stored as the integers 1 and 0. Nothing here calls
 * PlayerPrefs.Save, so when the data reaches disk is left to Unity.
 */
using UnityEngine;
using PoolPartyPanic.Assets.Scripts.Utils;

namespace PoolPartyPanic.Assets.Scripts.Manager
{
    public class SaveManager : MonoSingleton<SaveManager>
    {
        private SaveManager()
        {
        }

        /// <summary>
        /// Key names for the settings properties below.
        /// </summary>
        public static readonly string SfxSound = "SFX";
        public static readonly string MusicSound = "MUSIC";
        public static readonly string ControlScheme = "CONTROLSCHEME";
        public static readonly string Resolution = "RESOLUTION";
        public static readonly string Quality = "QUALITY";

        private void Start()
        {
            Log.Info(Log.Regards.Development, "The {0} has been created", this);
        }

        public float SfxVolume
        {
            // A volume that was never saved reads as 1, full volume.
            get { return GetFloat(SfxSound, 1f); }
            set { SaveFloat(SfxSound, value); }
        }

        public float MusicVolume
        {
            get { return GetFloat(MusicSound, 1f); }
            set { SaveFloat(MusicSound, value); }
        }

        public int ControlSchemeIndex
        {
            // Defaults to 0 when the value was never saved.
            get { return GetInteger(ControlScheme); }
            set { SaveInteger(ControlScheme, value); }
        }

        public int QualityIndex
        {
            // Defaults to the High quality level when no value was saved.
            get { return GetInteger(Quality, (int)UI.Settings.Gaphics.Quality.High); }
            set { SaveInteger(Quality, value); }
        }

        public void SaveFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
        }

        public float GetFloat(string key, float defaultValue = 0f)
        {
            return PlayerPrefs.GetFloat(key, defaultValue);
        }

        public void SaveInteger(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public int GetInteger(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public void SaveString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public void SaveBoolean(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        public bool GetBoolean(string key, bool defaultValue = false)
        {
            // Only a stored 1 reads as true. Any other integer, such as 2, reads as false.
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
        }
    }
}
