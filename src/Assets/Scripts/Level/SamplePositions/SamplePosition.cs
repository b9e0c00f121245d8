/*
 * Per-position component holding a minimum and a maximum range value.
 */
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.level.samplePositions {
    
    public class SamplePosition : MonoBehaviour
    {
        public float MaximumRange;
        public float MinimumRange;
        
    }
}
