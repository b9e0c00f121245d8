/*
 * Turns a thermometer needle to show the temperature of its pool. Each frame it maps Heatlevel
 * from the pool's MinHeatLevel to MaxHeatLevel range onto the MinRotationX to MaxRotationX range,
 * and sets that as the local X angle with Z fixed at 90.
 */
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool
{
    public class Thermometer : MonoBehaviour {
        public Pool Pool;
        public float MinRotationX = -150;
        public float MaxRotationX = 10;

        public void Start()
        {
            // The warning is logged once; without a pool, Update returns early every frame.
            if (Pool == null)
            {
                Log.Warn(Log.Regards.Design, "{0} has no pool attached to it", this);
            }
        }

        void Update()
        {
            if (Pool == null)
                return;

            transform.localEulerAngles = new Vector3(
                Calculator.Map(Pool.Heatlevel, Pool.MinHeatLevel, Pool.MaxHeatLevel, MinRotationX, MaxRotationX), 0, 
            90);
        }
    }
}
