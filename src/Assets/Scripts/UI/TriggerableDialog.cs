/*
 * Closes a trigger dialog: unpauses the game through GameManager and hides the dialog's own
 * object.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.UI.Triggerables
{
    public class TriggerableDialog : MonoBehaviour
    {
        public void Dismiss()
        {
            MonoSingleton<GameManager>.Instance.Paused = false;
            gameObject.SetActive(false);
        }
    }
}
