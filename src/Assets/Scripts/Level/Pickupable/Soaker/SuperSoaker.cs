/*
 * Default soaker that sprays particles only while used outside the pool; in the pool, use only
 * refills through the base class.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker
{
    public class SuperSoaker : AbstractSoakerComponent
    {
        public override void StartUsing()
        {
            if (MonoSingleton<GameManager>.Instance.Player.Interactions.PlayerIsInPool ||
                IsEmpty == false)
            {
                base.StartUsing();

                // Super soaker only shoots when not in pool
                if (!MonoSingleton<GameManager>.Instance.Player.Interactions
                    .PlayerIsInPool)
                {
                    // Particles start only outside the pool, and StartTime records when the spray
                    // began.
                    ParticleEffect.StartEmitting();
                    StartTime = Time.time;
                }
            }
        }

        public override void StopUsing()
        {
            base.StopUsing();
            // Stops the particles as well as the base-class sounds.
            ParticleEffect.StopEmitting();
        }
    }
}
