/*
 * Holds the serializable guest-spawning settings: a guest cap, the delay between spawns, and a
 * flag that SceneConfig.Awake copies to the GuestManager.
 */
namespace PoolPartyPanic.Assets.Scripts.Level.Config
{
    [System.Serializable]
    public class SpawnerConfig
    {
        // public Fields
        public int MaximumAmountOfGuests = 5;
        public float SpawningDelay = 2;
        public bool SpawningEnabled = true;
    }
}
