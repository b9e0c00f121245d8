namespace PoolPartyPanic.Assets.Scripts.Level
{
    /// <summary>
    /// The surface under the player, from the tag of the ground below
    /// </summary>
    public enum GroundType
    {
        Stone,
        Grass,
        PoolStairs,
        Pool,
        Sand
    }
}
