/*
 * Builds the guest prefabs in code and registers the GuestFactory resource. Register makes the ash
 * prefab first and keeps it in Ash. It then fills a new GuestFactory with the naked guest, one
 * hair, beard and hat placeholder each, two colours per colour list and two suit textures.
 * NakedGuest assembles the colliders, mesh, head, face, particles and ray points, hands them to
 * the Guest component by member name, and gives its Animator the controller built here. Each root
 * prefab passes through Prefab, which marks it with PlayerLoop.MarkPrefab.
 */
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Guest;
using UnityEngine;

namespace PoolPartyPanic.Host
{
    /// <summary>
    /// The "GuestFactory" resource with its NakedGuest prefab, the guest animator controller, the guests' hair, hats and faces, and the ash prefab.
    /// </summary>
    public static class GuestPrefabs
    {
        /// <summary>What a guest burned to a crisp leaves (TemperatureConfig.AshPrefab of every level).</summary>
        public static GameObject Ash { get; private set; }

        public static void Register()
        {
            // Ash lives outside the factory, in a static property that each Register call sets.
            Ash = Prefab("Ash");
            Build.Add<MeshRenderer>(Ash).material = Material("Ash");

            GuestFactory factory = ScriptableObject.CreateInstance<GuestFactory>();
            factory.name = "GuestFactory";
            factory.NakedGuest = NakedGuest();
            factory.Haircuts = new List<GameObject> { Placeholder("Haircut") };
            factory.Facialhair = new List<GameObject> { Placeholder("Moustache") };
            factory.Hats = new List<GameObject> { Placeholder("SunHat") };
            factory.HairColors = new List<Color> { new Color(0.2f, 0.1f, 0f), new Color(0.9f, 0.8f, 0.3f) };
            factory.HatColors = new List<Color> { Color.white, Color.red };
            factory.SuitColors = new List<Color> { Color.blue, Color.green };
            factory.SuitTextures = new List<Texture> { Texture("SuitStripes"), Texture("SuitDots") };
            Resources.Register("GuestFactory", factory);
        }

        private static GameObject NakedGuest()
        {
            GameObject root = Prefab("NakedGuest");
            root.tag = "Guest";
            Transform guest = root.transform;

            // The body (the pool, the towel and the shade rays meet it) and the trigger that meets the bodies of guests up to 1.9 m away.
            Build.Add<CapsuleCollider>(root, ("center", new Vector3(0f, 1f, 0f)), ("radius", 0.4f), ("height", 2f));
            Build.Add<SphereCollider>(root, ("center", new Vector3(0f, 1f, 0f)), ("radius", 1.5f), ("isTrigger", true));

            GameObject mesh = Build.Object("lifeguard_Mesh", guest);
            SkinnedMeshRenderer body = Build.Add<SkinnedMeshRenderer>(mesh);
            body.materials = new[] { Material("Skin"), Material("Suncream"), Material("Suit") };

            Transform head = Build.Object("Head", guest).transform;
            // The head sits 1.7 m up, near the top of the 2 m capsule. The face and the stun
            // particles hang under it.
            head.localPosition = new Vector3(0f, 1.7f, 0f);
            GameObject face = Build.Object("Face", head);

            List<Transform> rayPoints = new List<Transform>();
            // Three ray points sit at 0.3, 1 and 1.6 m up the body. All share one name and go to
            // the Guest as a single list.
            foreach (float height in new[] { 0.3f, 1f, 1.6f })
            {
                Transform point = Build.Object("RaycastHitTransform", guest).transform;
                point.localPosition = new Vector3(0f, height, 0f);
                rayPoints.Add(point);
            }

            // Each pair names a member of Guest and its value. The face prefabs are separate
            // marked prefabs, not children of the guest.
            Guest component = Build.Add<Guest>(root,
                ("Face", face),
                ("DefaultFace", Prefab("DefaultFace")),
                ("FireFace", Prefab("FireFace")),
                ("AngryFace", Prefab("AngryFace")),
                ("HappyFace", Prefab("HappyFace")),
                ("FireParticleSystem", Particles("Fire", guest)),
                ("StunParticleSystem", Particles("Stun", head)),
                ("SmokeLightParticleSystem", Particles("SmokeLight", guest)),
                ("SmokeHeavyParticleSystem", Particles("SmokeHeavy", guest)),
                ("RaycastHitTransforms", rayPoints));
            // This runs after the Guest is added, because this method never adds the Animator it
            // reads here. GuestAudioPlayer and GuestMaterialUpdater follow, and the updater goes
            // on the mesh object with a reference back to this Guest.
            root.GetComponent<Animator>().runtimeAnimatorController = Controller();
            Build.Add<GuestAudioPlayer>(root);
            Build.Add<GuestMaterialUpdater>(mesh, ("Guest", component));
            return root;
        }

        // The guest's .controller: the states the code plays or triggers; lying down and standing up send LayedDown and StoodUp as they end.
        private static RuntimeAnimatorController Controller()
        {
            RuntimeAnimatorController controller = new RuntimeAnimatorController { name = "GuestController" };
            controller.AddState("Idle", 1f, "Idle");
            // The event time of 1.5 equals the state's length of 1.5, which puts the event at the
            // state's last moment.
            controller.AddState("LayDown", 1.5f, "Lying").Event(1.5f, "LayedDown");
            controller.AddState("Lying", 1f, "Lying");
            controller.AddState("StandUp", 1.5f, "Idle").Event(1.5f, "StoodUp");
            controller.AddState("KnockBack", 1f, "Idle").With(ScriptableObject.CreateInstance<GuestKnockBackAnimationBehavior>());
            controller.AddState("LeaveSlide", 1f, "Idle");
            // Only Idle and Lying get transitions with a source here, each on its parameter being
            // true. KnockBack and LeaveSlide are added with a null source.
            controller.AddTransition("Idle", "LayDown", "GaatLiggen", true);
            controller.AddTransition("Lying", "StandUp", "GaatStaan", true);
            controller.AddTransition(null, "KnockBack", "doKnockBack");
            controller.AddTransition(null, "LeaveSlide", "doLeaveSlide");
            return controller;
        }

        // The guest's own particles only show: their spray reaches nothing.
        private static ParticleSystem Particles(string name, Transform parent)
        {
            ParticleSystem particles = Build.Add<ParticleSystem>(Build.Object(name, parent));
            particles.collisionDistance = 0f;
            return particles;
        }

        // Hair, hats and beards: a mesh whose first material the factory colours.
        private static GameObject Placeholder(string name)
        {
            GameObject placeholder = Prefab(name);
            Build.Add<MeshRenderer>(placeholder).material = Material(name);
            return placeholder;
        }

        private static GameObject Prefab(string name)
        {
            // Only the object passed in here is marked. Children built under it with Build.Object
            // are not marked separately.
            GameObject prefab = Build.Object(name);
            PlayerLoop.MarkPrefab(prefab);
            return prefab;
        }

        private static Material Material(string name)
        {
            // Each call makes a new material, so no two placeholders share one and each can be
            // coloured alone.
            return new Material(Shader.Find("Standard")) { name = name };
        }

        private static Texture Texture(string name)
        {
            // These are blank 256 x 256 textures, and only their names tell the two suit textures
            // apart.
            return new Texture2D(256, 256) { name = name };
        }
    }
}
