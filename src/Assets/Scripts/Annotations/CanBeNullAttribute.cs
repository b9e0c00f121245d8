using System;

namespace PoolPartyPanic.Assets.Scripts.Annotations
{
    /// <summary>
    /// Marks a value that may be null (a hint for code analysis; no effect at run time)
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
                    AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event)]
    public sealed class CanBeNullAttribute : Attribute
    {
    }
}
