/*
 * Base for player action tools: on Start it takes the player registered in GameManager plus this
 * object's AudioSource and Animator, either of which may be null, and subclasses implement Use and
 * Play.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.PlayerActionTools
{
    public abstract class AbstractPlayerActionTool : MonoBehaviour
    {
        protected AudioSource AudioSource { get; private set; }
        
        public Player Player { get; set; }
        
        public Animator Animator { get; set; }
        
        private void Start()
        {
            Player = MonoSingleton<GameManager>.Instance.Player;
            AudioSource = GetComponent<AudioSource>();
            Animator = gameObject.GetComponent<Animator>();
        }

        public abstract void Use();

        public abstract void Play();
    }
}
