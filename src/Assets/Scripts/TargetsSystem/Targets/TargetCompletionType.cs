namespace PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets
{
    /// <summary>
    /// How a target's current value is compared with its amount
    /// </summary>
    public enum TargetCompletionType
    {
        HAVE_LESS_THAN,
        HAVE_MORE_THAN,
        HAVE_EXACTLY,
        HAVE_MINIMUM_INCLUDING_AMOUNT,
        HAVE_MAXIMUM_INCLUDING_AMOUNT
    }
}
