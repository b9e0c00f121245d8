/*
 * The first time an object on one of the chosen layers enters this sphere trigger, it pauses the
 * game and shows a dialog. The dialog can start hidden, and later entries are ignored.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using System;

namespace PoolPartyPanic.Assets.Scripts.UI.Triggerables
{
    [RequireComponent(typeof(SphereCollider))]
    [Obsolete("TutorialEventHandleManager is made to replace this")]
    public class TriggerableEvent : MonoBehaviour
    {
        public string TriggerId;
        public TriggerableDialog DialogPanel;
        public LayerMask TriggerActivators;
        public bool CloseOnLoad = true;
        private bool _hasBeenActivated = false;

        private void Start()
        {
            // A non-trigger collider is only logged; Start goes on.
            if (!GetComponent<SphereCollider>().isTrigger)
            {
                Log.Info(Log.Regards.Design, "Seems like a trigger {0} is not set as trigger but as collider", TriggerId);
            }
            if (CloseOnLoad)
            {
                DialogPanel.gameObject.SetActive(false);
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (_hasBeenActivated)
            {
                return;
            }
            // Tests the entering object's layer bit against the mask: layer 8 gives 1 << 8 = 256,
            // and the & is non-zero only if the mask includes layer 8. The shift binds tighter
            // than &.
            if ((1 << other.gameObject.layer & TriggerActivators) != 0)
            {
                MonoSingleton<GameManager>.Instance.Paused = true;
                DialogPanel.gameObject.SetActive(true);
                _hasBeenActivated = true;
            }
        }
    }
}
