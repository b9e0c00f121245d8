/*
 * Base for player alarm tools: on Start it takes the player from GameManager and this object's
 * AudioSource, which stays null when there is none, so subclasses check it before playing and
 * implement Use and Stop.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.PlayerAlarmTools
{
    public abstract class AbstractPlayerAlarmTool : MonoBehaviour
    {
        protected AudioSource AudioSource { get; private set; }
        
        public Player Player { get; set; }
        
        private void Start()
        {
            Player = MonoSingleton<GameManager>.Instance.Player;
            
            if (GetComponent<AudioSource>() != null)
            {
                AudioSource = GetComponent<AudioSource>();
            }
            
        }
        
        public abstract void Use();

        public abstract void Stop();
    }
}
