using System;

namespace PoolPartyPanic.Assets.Scripts.Annotations
{
    /// <summary>
    /// Marks a value that is never null (a hint for code analysis; no effect at run time)
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
                    AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
