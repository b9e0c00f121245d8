/*
 * Builds the lifeguard prefab, its default towel and whistle, and a sun cream bottle, all in code.
 * Register builds the three player prefabs into private static fields and registers only the
 * bottle as a resource. Fill later copies those fields into a level's PlayerConfig, so Register
 * has to run before any Fill. The player's animator controller wires up the animation behaviours
 * and events the player scripts listen for. Each prefab root passes through Prefab to be marked.
 */
using PoolPartyPanic.Assets.Scripts.Player.Animation;
using PoolPartyPanic.Assets.Scripts.Player.Config;
using PoolPartyPanic.Assets.Scripts.Player.PlayerActionTools;
using PoolPartyPanic.Assets.Scripts.Player.PlayerAlarmTools;
using UnityEngine;
using PlayerComponent = PoolPartyPanic.Assets.Scripts.Player.Player;

namespace PoolPartyPanic.Host
{
    /// <summary>
    /// The lifeguard: the player prefab with its animator controller, the default towel and whistle, and the "SunCreamBottle" resource.
    /// </summary>
    public static class PlayerPrefab
    {
        /// <summary>
        /// These are held from Register until Fill. Before Register runs they are null, and Fill
        /// would copy nulls.
        /// </summary>
        private static GameObject _player;
        private static GameObject _towel;
        private static GameObject _whistle;

        public static void Register()
        {
            _player = Player();
            _towel = Towel();
            _whistle = Whistle();
            // The bottle is registered by name and not kept in a field, so Fill never hands it to
            // a PlayerConfig.
            GameObject bottle = Prefab("SunCreamBottle");
            Build.Add<MeshRenderer>(bottle);
            Resources.Register("SunCreamBottle", bottle);
        }

        /// <summary>The prefabs of a level's PlayerConfig.</summary>
        public static void Fill(PlayerConfig config)
        {
            // Every Fill call hands out the same three prefab objects, and no copy is made here.
            config.PlayerPrefab = _player;
            config.DefaultActionToolPrefab = _towel;
            config.DefaultAlarmToolPrefab = _whistle;
        }

        // The Player on layer "Player"; its Body is what the mouse clicks to whistle (layer "Whistle") and holds the hands.
        private static GameObject Player()
        {
            GameObject player = Prefab("Player");
            player.tag = "Player";
            player.layer = LayerMask.NameToLayer("Player");
            GameObject body = Build.Object("Body", player.transform);
            // The body's trigger sphere, radius 1 and centred 1 m up, is on the Whistle layer,
            // while the root stays on the Player layer.
            body.layer = LayerMask.NameToLayer("Whistle");
            Build.Add<SphereCollider>(body, ("center", new Vector3(0f, 1f, 0f)), ("radius", 1f), ("isTrigger", true));
            Build.Add<SkinnedMeshRenderer>(body);
            // The hands are mirrored 0.4 m to either side, 1 m up and 0.3 m forward.
            Build.Object("LeftHand", body.transform).transform.localPosition = new Vector3(-0.4f, 1f, 0.3f);
            Build.Object("RightHand", body.transform).transform.localPosition = new Vector3(0.4f, 1f, 0.3f);

            Build.Add<PlayerComponent>(player, ("MeshOffsetTransform", body.transform));
            // These are read after PlayerComponent is added, because this method adds neither the
            // CapsuleCollider nor the Animator. The capsule centre is raised to 1 m to match the
            // body's trigger.
            player.GetComponent<CapsuleCollider>().center = new Vector3(0f, 1f, 0f);
            player.GetComponent<Animator>().runtimeAnimatorController = Controller();
            return player;
        }

        // The player's .controller: the states PlayerAnimator and PlayerInteractionHandler reach, their behaviours and animation events.
        private static RuntimeAnimatorController Controller()
        {
            RuntimeAnimatorController controller = new RuntimeAnimatorController { name = "PlayerController" };
            // ShootPickup checks itself that a pickup is held and the action key down (the bucket's Action blocks it): standing and
            // walking send it too, which uses the extinguisher, the sunscreen bottle and a soaker's splash; the bend-down refills the soaker.
            controller.AddState("Idle", 0.5f, "Idle").Event(0.1f, "ShootPickup");
            // In the 0.8 s walk, FootHitGround fires at 0.2 and at 0.6, which gives two steps per
            // cycle.
            controller.AddState("Walk", 0.8f, "Walk").Event(0.2f, "FootHitGround").Event(0.6f, "FootHitGround").Event(0.1f, "ShootPickup");
            controller.AddState("FallIntoPool", 0.5f, "Swim").With(Behaviour<FallIntoPoolAnimationBehaviour>());
            // SwimAnimCompleted fires near the end, at 0.9 of the 1 s swim.
            controller.AddState("Swim", 1f, "Swim").Event(0.9f, "SwimAnimCompleted");
            controller.AddState("Slap", 0.6f, "Idle").With(Behaviour<TowelAnimationBehaviour>()).Event(0.1f, "PlayTowelSlap").Event(0.3f, "DoTowelSlap");
            controller.AddState("Whistle", 0.5f, "WhistleEnd").With(Behaviour<StartWhistleAnimationBehaviour>()).Event(0.2f, "OnPlayerWhistle");
            controller.AddState("WhistleEnd", 0.5f, "Idle").With(Behaviour<EndWhistleAnimationBehaviour>());
            controller.AddState("Rub", 1.5f, "Idle").With(Behaviour<RubSuntanAnimationBehaviour>()).Event(1f, "OnPlayerInsmeren");
            // Several behaviours can stack on one state. With and Event are chained on the value
            // AddState returns, and each Behaviour call makes a new instance.
            controller.AddState("UseSlide", 0.5f, "Idle").With(Behaviour<UseSlideAnimationBehaviour>()).With(Behaviour<EndOfSlideAnimationBehavior>());
            controller.AddState("PickUp", 0.6f, "Idle").With(Behaviour<StartPickingUpAnimationBehavior>()).With(Behaviour<PickupPickupAnimationBehaviour>())
                .With(Behaviour<StopPickingUpAnimationBehavior>()).Event(0.3f, "OnPlayerPickedUp");
            // BucketPickUp names BucketLift as its third argument and also has a doPickupBucket
            // transition to it.
            controller.AddState("BucketPickUp", 0.3f, "BucketLift").With(Behaviour<StartPickingUpAnimationBehavior>());
            controller.AddState("BucketLift", 0.4f, "Idle").With(Behaviour<PickupPickupAnimationBehaviour>()).With(Behaviour<StopPickingUpAnimationBehavior>())
                .Event(0.1f, "OnPlayerPickedUp");
            controller.AddState("EmptyBucket", 1f, "Idle").With(Behaviour<FlipBucketAnimationBehaviour>()).With(Behaviour<UsePickupAnimationBehaviour>())
                .With(Behaviour<EndEmptyBucketAnimationBehaviour>());
            // Shoot and SupersoakerBendDown name themselves as their third argument. They leave
            // through the isShooting or isFilling transitions set to false.
            controller.AddState("Shoot", 0.5f, "Shoot").With(Behaviour<ActionAnimationBehaviour>()).Event(0.1f, "ShootPickup");
            controller.AddState("SupersoakerBendDown", 0.5f, "SupersoakerBendDown").With(Behaviour<StartFillingAnimationBehavior>()).Event(0.1f, "ShootPickup");

            controller.AddTransition(null, "Slap", "doSlap");
            controller.AddTransition(null, "Whistle", "doWhistle");
            controller.AddTransition(null, "Rub", "doRub");
            controller.AddTransition(null, "UseSlide", "doUseSlide");
            controller.AddTransition(null, "EmptyBucket", "doEmptyBucket");
            controller.AddTransition("BucketPickUp", "BucketLift", "doPickupBucket");
            // isSwimming set to true sends Idle or Walk into FallIntoPool, whose third argument is
            // Swim. Setting it to false brings Swim back to Idle, and isMoving switches between
            // Idle and Walk both ways.
            controller.AddTransition("Idle", "FallIntoPool", "isSwimming", true);
            controller.AddTransition("Walk", "FallIntoPool", "isSwimming", true);
            controller.AddTransition("Swim", "Idle", "isSwimming", false);
            controller.AddTransition("Idle", "Shoot", "isShooting", true);
            controller.AddTransition("Walk", "Shoot", "isShooting", true);
            controller.AddTransition("Shoot", "Idle", "isShooting", false);
            controller.AddTransition("SupersoakerBendDown", "Idle", "isFilling", false);
            controller.AddTransition("Idle", "Walk", "isMoving", true);
            controller.AddTransition("Walk", "Idle", "isMoving", false);
            return controller;
        }

        // The towel hangs in the right hand; its own Animator plays "TowelMovement".
        private static GameObject Towel()
        {
            GameObject towel = Prefab("Towel");
            Build.Add<Towel>(towel);
            Build.Add<AudioSource>(towel).playOnAwake = false;
            RuntimeAnimatorController controller = new RuntimeAnimatorController { name = "TowelController" };
            // Idle has length 0 and no next state. TowelMovement names Idle after its 0.5 s.
            controller.AddState("Idle", 0f);
            controller.AddState("TowelMovement", 0.5f, "Idle");
            Build.Add<Animator>(towel).runtimeAnimatorController = controller;
            return towel;
        }

        private static GameObject Whistle()
        {
            GameObject whistle = Prefab("Whistle");
            Build.Add<Whistle>(whistle);
            // The whistle's sound sits on the prefab itself, with playOnAwake off so it does not
            // sound when the object wakes.
            AudioSource sound = Build.Add<AudioSource>(whistle);
            sound.clip = Build.Clip("Whistle");
            sound.playOnAwake = false;
            return whistle;
        }

        private static T Behaviour<T>() where T : StateMachineBehaviour
        {
            // Each call makes a new instance, so no behaviour object is shared between states or
            // controllers.
            return ScriptableObject.CreateInstance<T>();
        }

        private static GameObject Prefab(string name)
        {
            // Only the object passed in is marked. Children added under it later are not passed
            // through here.
            GameObject prefab = Build.Object(name);
            PlayerLoop.MarkPrefab(prefab);
            return prefab;
        }
    }
}
