using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using UnityEngine;

namespace PoolPartyPanic.Host
{
    /// <summary>
    /// The park a level plays in: the ground (layer "Ground", tagged by what it is made of), the pool with its steam and thermometer,
    /// sunbeds with their parasols, and the slide into the pool. The player starts at the origin; the camera looks from +x -z.
    /// </summary>
    public static class LevelWorld
    {
        /// <summary>The pool's water: its trigger, with the "Pool" ground under it.</summary>
        public static readonly Bounds PoolWater = new Bounds(new Vector3(-10f, 0f, 10f), new Vector3(12f, 2f, 12f));

        public static void Build(Transform levelRoot, SceneConfig config)
        {
            Transform ground = Host.Build.Object("Ground", levelRoot).transform;
            Vector3 min = PoolWater.min;
            Vector3 max = PoolWater.max;
            Ground(ground, "Stone", -100f, min.x, -100f, 100f);
            Ground(ground, "Stone", max.x, 100f, -100f, 100f);
            Ground(ground, "Stone", min.x, max.x, -100f, min.z);
            Ground(ground, "Stone", min.x, max.x, max.z, 100f);
            Ground(ground, "Pool", min.x, max.x, min.z, max.z);

            GameObject poolObject = Host.Build.Object("Pool", levelRoot);
            poolObject.transform.position = PoolWater.center;
            Host.Build.Add<BoxCollider>(poolObject, ("size", PoolWater.size), ("isTrigger", true));
            Pool pool = Host.Build.Add<Pool>(poolObject, ("PoolSteamStartTemp", 30f));
            GameObject steam = Host.Build.Object("PoolSteam", poolObject.transform);
            Host.Build.Add<PoolSteam>(steam);
            steam.GetComponent<ParticleSystem>().collisionDistance = 0f;
            GameObject thermometer = Host.Build.Object("Thermometer", levelRoot);
            thermometer.transform.position = new Vector3(max.x + 1f, 0f, min.z - 1f);
            Host.Build.Add<Thermometer>(thermometer, ("Pool", pool));

            foreach (float x in new[] { 6f, 10f, 14f })
            {
                Sunbed(levelRoot, new Vector3(x, 0f, -6f));
            }

            Slide(levelRoot, new Vector3(-1f, 0f, 10f), new Vector3(-1f, 3f, 10f), new Vector3(-3f, 2f, 10f), new Vector3(-6f, 0f, 10f));
        }

        // A slab of ground between x0..x1 and z0..z1 whose top is at y 0.
        private static void Ground(Transform parent, string tag, float x0, float x1, float z0, float z1)
        {
            GameObject tile = Host.Build.Object(tag, parent);
            tile.tag = tag;
            tile.layer = LayerMask.NameToLayer("Ground");
            tile.transform.position = new Vector3((x0 + x1) / 2f, -0.5f, (z0 + z1) / 2f);
            Host.Build.Add<BoxCollider>(tile, ("size", new Vector3(x1 - x0, 1f, z1 - z0)));
        }

        // A sunbed (tag "Chair", layer "Interactable", its trigger around it) with its parasol on the sun's side, so that the open
        // parasol shades whoever lies on the bed.
        private static void Sunbed(Transform parent, Vector3 position)
        {
            GameObject parasolObject = Host.Build.Object("Parasol", parent);
            parasolObject.transform.position = position + new Vector3(0.8f, 0f, -1.2f);
            parasolObject.layer = LayerMask.NameToLayer("Interactable");
            Host.Build.Add<MeshCollider>(parasolObject);
            Host.Build.Add<SphereCollider>(parasolObject, ("radius", 1.2f), ("isTrigger", true));
            Host.Build.Add<AudioSource>(parasolObject).playOnAwake = false;
            Parasol parasol = Host.Build.Add<Parasol>(parasolObject,
                ("CurrentState", Parasol.ParasolState.Closed),
                ("ParasolOpen", Mesh("ParasolOpen", new Vector3(0f, 2.5f, 0f), new Vector3(4f, 0.4f, 4f))),
                ("ParasolClosed", Mesh("ParasolClosed", new Vector3(0f, 1.5f, 0f), new Vector3(0.4f, 3f, 0.4f))),
                ("OpeningSound", Host.Build.Clip("ParasolOpening")),
                ("ClosingSound", Host.Build.Clip("ParasolClosing")));
            parasolObject.GetComponent<MeshRenderer>().materials = new[] { Material("ParasolPole"), Material("ParasolCloth"), Material("ParasolTrim") };
            parasolObject.GetComponent<Animator>().runtimeAnimatorController = ParasolController();

            GameObject sunbed = Host.Build.Object("Sunbed", parent);
            sunbed.transform.position = position;
            sunbed.tag = "Chair";
            sunbed.layer = LayerMask.NameToLayer("Interactable");
            Host.Build.Add<BoxCollider>(sunbed, ("center", new Vector3(0f, 0.75f, 0f)), ("size", new Vector3(3f, 1.5f, 4f)), ("isTrigger", true));
            Host.Build.Add<MeshRenderer>(sunbed).materials = new[] { Material("SunbedFrame"), Material("SunbedCushion") };
            Host.Build.Add<Sunbed>(sunbed, ("Parasol", parasol), ("GuestStartAnimTransform", GuestStartAnimTransform(sunbed.transform)));
        }

        // The parasol's .controller: "SwapMesh" starts the swap, whose animation event SwapMesh swaps the mesh and sets "MeshSwapped".
        private static RuntimeAnimatorController ParasolController()
        {
            RuntimeAnimatorController controller = new RuntimeAnimatorController { name = "ParasolController" };
            controller.AddState("Idle", 0f);
            controller.AddState("Swap", 1f, "Idle").Event(0.5f, "SwapMesh");
            controller.AddTransition(null, "Swap", "SwapMesh");
            controller.AddTransition("Swap", "Idle", "MeshSwapped");
            return controller;
        }

        // The slide: its trigger at the ladder (the first point); it carries whoever enters along the points, the last one in the pool.
        private static void Slide(Transform parent, params Vector3[] points)
        {
            GameObject slide = Host.Build.Object("Slide", parent);
            slide.transform.position = points[0];
            List<Transform> waypoints = new List<Transform>();
            foreach (Vector3 point in points)
            {
                Transform waypoint = Host.Build.Object("SlidePoint", slide.transform).transform;
                waypoint.position = point;
                waypoints.Add(waypoint);
            }
            Host.Build.Add<Slide>(slide, ("SlideTransforms", waypoints));
            slide.GetComponent<SphereCollider>().center = new Vector3(0f, 1f, 0f);
            slide.GetComponent<SphereCollider>().radius = 1f;
            slide.GetComponent<SphereCollider>().isTrigger = true;
        }

        private static Mesh Mesh(string name, Vector3 center, Vector3 size)
        {
            return new Mesh { name = name, bounds = new Bounds(center, size) };
        }

        private static Material Material(string name)
        {
            return new Material(Shader.Find("Standard")) { name = name };
        }

        // Where a guest starts lying down: on the bed, half a metre from its pivot. RestingOnSunbedState looks for the
        // nearest free bed by the distance to the pivot and takes a distance under 0.01 for "none found yet".
        private static Transform GuestStartAnimTransform(Transform sunbed)
        {
            Transform start = Host.Build.Object("GuestStartAnimTransform", sunbed).transform;
            start.localPosition = new Vector3(0f, 0f, 0.5f);
            return start;
        }
    }
}
