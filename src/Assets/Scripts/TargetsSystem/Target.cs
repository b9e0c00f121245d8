/*
 * Pairs a target's type with its details object, kept serializable for Unity.
 */
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;

namespace PoolPartyPanic.Assets.Scripts.TargetsSystem
{
    [System.Serializable]
    public class Target
    {
        public TargetType TargetType;
        public BaseTarget TargetDetails;
    }
}
