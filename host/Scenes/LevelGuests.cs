using PoolPartyPanic.Assets.Scripts.Level;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using UnityEngine;

namespace PoolPartyPanic.Host
{
    /// <summary>
    /// The guests' part of a level: spawnpoints outside the gate (the level builder puts the Entrance on the SceneConfig at z -30,
    /// facing into the park), the ash for TemperatureConfig, and the baked NavMesh: the path to the gate and the park's ground
    /// are "Walkable", the pool's water is "Pool".
    /// </summary>
    public static class LevelGuests
    {
        public static void Build(Transform levelRoot, SceneConfig config)
        {
            config.GuestConfig.TemperatureConfig.AshPrefab = GuestPrefabs.Ash;

            foreach (float x in new[] { -3f, 3f })
            {
                GameObject spawnpoint = Host.Build.Object("Spawnpoint", levelRoot);
                spawnpoint.transform.position = new Vector3(x, 0f, -55f);
                Host.Build.Add<Spawnpoint>(spawnpoint);
            }

            // Guests walk straight to where they go, so the walkable park is one convex piece east of the pool (LevelWorld):
            // a guest only gets wet when it goes swimming or slides. The path to the gate joins it at the Entrance.
            Vector3 min = LevelWorld.PoolWater.min;
            Vector3 max = LevelWorld.PoolWater.max;
            NavMesh.RemoveAllNavMeshData();
            NavMesh.AddArea("Walkable", Box(-4f, 4f, -60f, -30f));
            NavMesh.AddArea("Walkable", Box(max.x + 1f, 30f, -30f, 30f));
            NavMesh.AddArea("Pool", Box(min.x, max.x, min.z, max.z));
        }

        // A flat piece of NavMesh on the ground between x0..x1 and z0..z1.
        private static Bounds Box(float x0, float x1, float z0, float z1)
        {
            return new Bounds(new Vector3((x0 + x1) / 2f, 0f, (z0 + z1) / 2f), new Vector3(x1 - x0, 0f, z1 - z0));
        }
    }
}
