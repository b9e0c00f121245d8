/*
 * Wraps the pool's steam particle system. Awake stops the system and turns off play-on-awake, and
 * Update then starts or stops it to follow the Active flag that Pool sets.
 */
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool
{
    [RequireComponent(typeof(ParticleSystem))]
    public class PoolSteam : MonoBehaviour
    {
        ParticleSystem _particleEffect;
        
    	public bool Active { get; set; }

        // Use this for initialization.
        void Awake()
        {
            _particleEffect = GetComponent<ParticleSystem>();
            _particleEffect.playOnAwake = false;
            _particleEffect.Stop();
        }
    	
        /// <summary>
        /// Checking if the steam needs to be active or not.
        /// </summary>
        void Update ()
        {
            // Play and Stop are called only when the flag and the playback state disagree, so a
            // running effect is not restarted every frame.
            if(Active && _particleEffect.isStopped)
            {
                _particleEffect.Play();
            } 
            else if(!Active && _particleEffect.isPlaying)
            {
                _particleEffect.Stop();
            }
        }
    }
}
