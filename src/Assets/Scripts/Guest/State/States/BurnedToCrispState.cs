/*
 * Turns a burned guest into ash within one frame. It stops the agent, makes the body kinematic,
 * fires the burned event and reports the death to GuestManager. It then destroys the Guest
 * component, agent, body, colliders and every child object. The bare GameObject is left with an
 * ash prefab instance as its only child, at its position.
 */
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
    public class BurnedToCrispState : IGuestState
    {
        public IEnumerator Perform(Guest guest)
        {
            if (guest.Agent.isActiveAndEnabled) guest.Agent.Stop();
            guest.Body.isKinematic = true;

            // These references are taken before the Guest component is destroyed, because its
            // members cannot be reached afterwards.
            var agent      = guest.Agent;
            var body       = guest.Body;
            var colliders  = guest.GetComponents<Collider>();
            var gameObject = guest.gameObject;

            // Listeners are notified while the guest is still intact.
            MonoSingleton<GuestEventManager>.Instance.FireGuestBurnedToCrispEvent(guest);
            MonoSingleton<GuestManager>.Instance.BurnedToDeath(guest);

            Object.DestroyImmediate(guest);
            Object.DestroyImmediate(agent);
            Object.DestroyImmediate(body);

            foreach (var collider in colliders)
                Object.DestroyImmediate(collider);

            var amount = gameObject.transform.childCount;
            // DestroyImmediate removes the child at once and the rest shift down, so child 0 is
            // taken each time for the count read beforehand.
            for (var i = 0; i < amount; ++i) Object.DestroyImmediate(gameObject.transform.GetChild(0).gameObject);

            var ash = Object.Instantiate(
                MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.TemperatureConfig.AshPrefab,
                gameObject.transform
            );
            ash.transform.position = gameObject.transform.position;
            yield return null;
        }

        public GuestStates GetState()
        {
            return GuestStates.BurnedCrisp;
        }
    }
}
