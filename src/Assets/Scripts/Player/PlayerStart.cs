/*
 * Spawns the player prefab from the current scene's player config at this object's position and
 * rotation when the scene starts; Respawn puts a given player back on that spot.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player
{
    public class PlayerStart : MonoBehaviour
    {
        private void Start()
        {
            var sceneInfo = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo;
            Instantiate(sceneInfo.PlayerConfig.PlayerPrefab, transform.position, transform.rotation);
        }

        public void Respawn(GameObject player)
        {
            player.transform.position = transform.position;
            player.transform.rotation = transform.rotation;
        }
    }
}
