using PoolPartyPanic.Assets.Scripts.Level;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using UnityEngine;

namespace PoolPartyPanic.Host
{
    /// <summary>
    /// The guests' part of a level: spawnpoints outside the gate (the level builder puts the Entrance on the SceneConfig at z -30,
    /// facing into the park) and the baked NavMesh: the path to the gate and the park ground are "Walkable", the water is "Pool".
    /// </summary>
    public static class LevelGuests
    {
        public static void Build(Transform levelRoot, SceneConfig config)
        {
            config.GuestConfig.TemperatureConfig.AshPrefab = GuestPrefabs.Ash;

            foreach (float x in new[] { -4f, 4f })
            {
                GameObject spawnpoint = Host.Build.Object("Spawnpoint", levelRoot);
                spawnpoint.transform.position = new Vector3(x, 0f, -55f);
                Host.Build.Add<Spawnpoint>(spawnpoint);
            }

            NavMesh.RemoveAllNavMeshData();
            NavMesh.AddArea("Walkable", Box(-8f, 8f, -60f, -30f));
            NavMesh.AddArea("Walkable", Box(-30f, 30f, -30f, 30f));
        }

        // A flat piece of NavMesh on the ground between x0..x1 and z0..z1.
        private static Bounds Box(float x0, float x1, float z0, float z1)
        {
            return new Bounds(new Vector3((x0 + x1) / 2f, 0f, (z0 + z1) / 2f), new Vector3(x1 - x0, 0f, z1 - z0));
        }
    }
}
