using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Bucket;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Extinguisher;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker.Components;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker.Particle;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Sunscreen;
using UnityEngine;

namespace PoolPartyPanic.Host
{
    /// <summary>
    /// The pickups lying in a level: an ice bucket by the pool, a super soaker with a tank and a splash component to put on it,
    /// an extinguisher and a sunscreen bottle.
    /// </summary>
    public static class LevelPickups
    {
        // The held rotations the pickups give themselves (their Start) when none is set: the nozzles are turned back by them,
        // so that in the hand they spray where the player faces.
        private static readonly Vector3 SoakerInHand = new Vector3(69.139f, -22.109f, -13.918f);
        private static readonly Vector3 ExtinguisherInHand = new Vector3(6.991f, 84.983f, 71.53f);

        // South of the pool, west of where the guests walk (LevelGuests), so that they shade no guest; 5 m or more apart, so that
        // a player standing by one isn't also within the trigger of the next.
        public static void Build(Transform levelRoot, SceneConfig config)
        {
            // The bucket's child(1) is its ice, hidden once it is emptied.
            IceBucket bucket = Pickup<IceBucket>("IceBucket", levelRoot, new Vector3(-6f, 0f, 1f), true);
            Inner(bucket);
            Host.Build.Add<MeshRenderer>(Host.Build.Object("Ice", bucket.transform));
            Aura(bucket);

            Soaker<SuperSoaker>("SuperSoaker", levelRoot, new Vector3(-11f, 0f, -4f), true);
            Soaker<TankComponent>("Tank", levelRoot, new Vector3(-11f, 0f, 1f), false);
            Soaker<SplashComponent>("Splash", levelRoot, new Vector3(-16f, 0f, -4f), false);

            Extinguisher extinguisher = Pickup<Extinguisher>("Extinguisher", levelRoot, new Vector3(-6f, 0f, -4f), true);
            Inner(extinguisher);
            Nozzle<ExtinguishParticleEmission>("NozzleGrip", extinguisher, ExtinguisherInHand);
            Aura(extinguisher);

            SunscreenBottle bottle = Pickup<SunscreenBottle>("SunscreenBottle", levelRoot, new Vector3(-6f, 0f, -9f), true);
            Inner(bottle);
            Aura(bottle);
        }

        // A soaker part: its child(0) is the nozzle with the spray. The tank and the splash go onto the soaker held, which
        // already slows the player.
        private static void Soaker<T>(string name, Transform parent, Vector3 position, bool slowsPlayer) where T : AbstractSoakerComponent
        {
            T soaker = Pickup<T>(name, parent, position, slowsPlayer);
            Nozzle<DefaultSoakerEmission>("Nozzle", soaker, SoakerInHand);
            Inner(soaker);
            Aura(soaker);
        }

        // The pickup's object: the trigger the player walks into (its AudioSource, CapsuleCollider and Rigidbody come with the
        // component) and the renderer hidden while the player rubs sunscreen on a guest.
        private static T Pickup<T>(string name, Transform parent, Vector3 position, bool slowsPlayer) where T : AbstractPickupable
        {
            GameObject pickup = Host.Build.Object(name, parent);
            pickup.transform.position = position;
            T component = Host.Build.Add<T>(pickup, ("SlowsPlayer", slowsPlayer));
            CapsuleCollider trigger = pickup.GetComponent<CapsuleCollider>();
            trigger.center = new Vector3(0f, 1f, 0f);
            trigger.radius = 1f;
            Host.Build.Add<MeshRenderer>(pickup);
            return component;
        }

        // The solid inner box the pickup's Start puts on layer "Pickupable": what the mouse points at.
        private static void Inner(AbstractPickupable pickup)
        {
            GameObject inner = Host.Build.Object("Model", pickup.transform);
            Host.Build.Add<BoxCollider>(inner, ("center", new Vector3(0f, 0.4f, 0f)), ("size", new Vector3(0.6f, 0.8f, 0.6f)));
        }

        // The glow shown while the pickup lies waiting.
        private static void Aura(AbstractPickupable pickup)
        {
            Host.Build.Add<Halo>(Host.Build.Object("AuraIndicator", pickup.transform));
        }

        // The spray (its ParticleSystem comes with the emission component), half a metre wide.
        private static void Nozzle<T>(string name, AbstractPickupable pickup, Vector3 inHand) where T : MonoBehaviour
        {
            GameObject nozzle = Host.Build.Object(name, pickup.transform);
            nozzle.transform.localRotation = Quaternion.Inverse(Quaternion.Euler(inHand));
            Host.Build.Add<T>(nozzle);
            nozzle.GetComponent<ParticleSystem>().collisionRadius = 0.5f;
        }
    }
}
