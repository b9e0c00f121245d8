/*
 * Registers this object's transform with GuestManager through AddSpawnPoint when Awake runs.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Level
{
    public class Spawnpoint : MonoBehaviour
    {
        private void Awake()
        {
            MonoSingleton<GuestManager>.Instance.AddSpawnPoint(transform);
        }
    }
}
