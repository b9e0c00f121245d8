namespace PoolPartyPanic.Assets.Scripts.UI.Settings.Gaphics
{
    /// <summary>
    /// The graphics quality preset; the value is the quality level index
    /// </summary>
    public enum Quality
    {
        Low = 0,
        Medium = 1,
        High = 2
    }
}
