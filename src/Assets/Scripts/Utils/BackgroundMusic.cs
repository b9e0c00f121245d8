/*
 * In Awake, asks AudioManager to switch to the chosen background track when this object loads.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Utils
{
    public class BackgroundMusic : MonoBehaviour
    {
        public AudioManager.BackgroundMusic Music;

        void Awake()
        {
            MonoSingleton<AudioManager>.Instance.SwitchBackgroundMusic(Music);
        }
    }
}
