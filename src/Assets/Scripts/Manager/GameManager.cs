/*
 * Keeps game-wide settings and state as a singleton: the list of control schemes, the chosen
 * scheme index, sound-effect and music volumes, and the pause flag. Index and volumes use -1 as a
 * "not loaded yet" marker that the constructor sets, so the first read fetches the stored value
 * from SaveManager. Every setter writes to SaveManager, updates the cached field, and raises its
 * change event. Setting Paused also changes Time.timeScale, which freezes or resumes scaled game
 * time.
 */
using System;
using System.Collections.Generic;

using PoolPartyPanic.Assets.Scripts.Utils;
using PoolPartyPanic.Assets.Scripts.Player.Controls;

using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Manager
{
    public class GameManager : MonoSingleton<GameManager>
    {
        public static String VersionName = "0.5.16";
        public static Int32 VersionCode = 149;

        /// <summary>
        /// Position in this list is the index that is saved and restored, so reordering entries
        /// changes which scheme a saved index selects.
        /// </summary>
        public List<ControlSchemeInfo> ControlSchemes;

        /// <summary>
        /// Serializable so that Unity can store and show the list entries.
        /// </summary>
        [Serializable]
        public struct ControlSchemeInfo
        {
            public string ControlSchemeName;
            public string ControlSchemeExplanation;
            public ControlScheme ControlScheme;
        }

        /// <summary>
        /// -1 in these three fields means "not read from SaveManager yet".
        /// </summary>
        private Int32 _currentControlSchemeInfoIndex;
        private Single _sfxVolume;
        private Single _musicVolume;
        private Boolean _paused;

        public event SfxVolumeChangedHandler SfxVolumeChangedEvent;
        public event MusicVolumeChangedHandler MusicVolumeChangedEvent;
        public event PlayerControlsChangedHandler PlayerControlsChangedEvent;
        public event PauseStateChangedEventHandler PauseStateChangedEvent;

        public ControlSchemeInfo CurrentControlSchemeInfo
        {
            get
            {
                return ControlSchemes[CurrentControlSchemeInfoIndex];
            }
        }

        public Int32 CurrentControlSchemeInfoIndex
        {
            get
            {
                // Loaded lazily on first read. Example: a saved index of 3 with two schemes is out
                // of range, so the cached index becomes 0.
                if (_currentControlSchemeInfoIndex == -1)
                {
                    _currentControlSchemeInfoIndex = SaveManager.Instance.ControlSchemeIndex < ControlSchemes.Count
                        ? SaveManager.Instance.ControlSchemeIndex
                        : 0;
                }
                return _currentControlSchemeInfoIndex;
            }
            set
            {
                // Saves first, then caches, then raises the event with the scheme at the new
                // index, so listeners reading CurrentControlSchemeInfo already see the new choice.
                SaveManager.Instance.ControlSchemeIndex = value;
                _currentControlSchemeInfoIndex = value;
                Log.Info(Log.Regards.Development, "Player switched to {0} control scheme", value);
                if (PlayerControlsChangedEvent != null)
                    PlayerControlsChangedEvent(CurrentControlSchemeInfo.ControlScheme);
            }
        }

        public Single SfxVolume
        {
            get
            {
                // If the saved volume is itself -1, the cache never leaves the sentinel and
                // SaveManager is read again on every get.
                if (_sfxVolume == -1f)
                    _sfxVolume = SaveManager.Instance.SfxVolume;
                return _sfxVolume;
            }
            set
            {
                SaveManager.Instance.SfxVolume = value;
                _sfxVolume = value;
                if (SfxVolumeChangedEvent != null)
                    SfxVolumeChangedEvent(value);
            }
        }

        public Single MusicVolume
        {
            get
            {
                // Same lazy load as SfxVolume; the int -1 is compared as a float.
                if (_musicVolume == -1)
                    _musicVolume = SaveManager.Instance.MusicVolume;
                return _musicVolume;
            }
            set
            {
                SaveManager.Instance.MusicVolume = value;
                _musicVolume = value;
                if (MusicVolumeChangedEvent != null)
                    MusicVolumeChangedEvent(value);
            }
        }

        public Boolean Paused
        {
            get
            {
                return _paused;
            }
            set
            {
                _paused = value;
                // A null texture with CursorMode.Auto restores the default system cursor while
                // paused.
                if (value)
                    Cursor.SetCursor(null, new Vector2(0f, 0f), CursorMode.Auto);
                if (PauseStateChangedEvent != null)
                    PauseStateChangedEvent(value);
                Log.Info(Log.Regards.Development, "Player has {0} the game", value ? "paused" : "unpaused");
                // Time.timeScale changes after the event is raised, so listeners still see the old
                // time scale. Setting the same value again repeats the event and the log line.
                Time.timeScale = value ? 0 : 1;
            }
        }

        public Boolean GameEnded { get; set; }

        public Player.Player Player { get; set; }

        public delegate void SfxVolumeChangedHandler(Single sfxVolume);
        public delegate void MusicVolumeChangedHandler(Single musicVolume);
        public delegate void PlayerControlsChangedHandler(ControlScheme controlScheme);
        public delegate void PauseStateChangedEventHandler(Boolean isPaused);

        /// <summary>
        /// Builds the default scheme list, in which index 0 is MouseOnly and index 1 is
        /// KeyboardMouse, and sets the -1 markers that trigger lazy loading.
        /// </summary>
        private GameManager()
        {
            List<ControlSchemeInfo> schemes = new List<ControlSchemeInfo>();
            schemes.Add(new ControlSchemeInfo()
            {
                ControlScheme = ControlScheme.MouseOnly,
                ControlSchemeName = "Mouse Only",
                ControlSchemeExplanation = "Use the mouse to rotate the player, move the mouse way from the player to walk in that direction. \nClick on objects to interact, Click on player to use whistle."
            });
            schemes.Add(new ControlSchemeInfo()
            {
                ControlScheme = ControlScheme.KeyboardMouse,
                ControlSchemeName = "Keyboard and Mouse",
                ControlSchemeExplanation = "Use the mouse to rotate the player, Left click to walk. \nUse [E] to interact, [W] to whistle, [A] for tools \nand [Space] to pickup or drop."
            });
            ControlSchemes = schemes;
            _currentControlSchemeInfoIndex = -1;
            _sfxVolume = -1f;
            _musicVolume = -1f;
        }

        private void Start()
        {
            Log.Info(Log.Regards.Development, "The {0} has been created", this);
        }
    }
}
