/*
 * Raises a reset event that the settings panels subscribe to in order to restore their defaults,
 * and can delete every saved PlayerPrefs key.
 */
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.UI.Settings
{
    public class SettingsPanel : MonoBehaviour
    {
        public delegate void SettingsResetToDefaultHandler();
        public event SettingsResetToDefaultHandler SettingsResetToDefaultEvent;

        public void ResetToDefaultSettings()
        {
            if (SettingsResetToDefaultEvent != null)
                SettingsResetToDefaultEvent();
        }

        public void ResetPlayerPreffs()
        {
            PlayerPrefs.DeleteAll();
        }
    }
}
