using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.level.samplePositions
{
    public class SampleCenter : MonoBehaviour
    {
        public SamplePosition[] positions { get; private set; }
        // Start is called before the first frame update
        void Start()
        {
            // Gathered once at Start, including this object's own and only active children.
            positions = GetComponentsInChildren<SamplePosition>();
        }
    
    }
}
