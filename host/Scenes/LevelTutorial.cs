/*
 * Sets up the tutorial for a level, and does nothing unless the scene config marks the level as
 * one. It first switches guests to a fixed sequence of states. It then builds one Tutorial object
 * that holds the TutorialEventHandleManager and, for each row of Dialogs, a hidden child panel
 * with a TriggerableDialog, its text and a dismiss button, each dialog wired into the manager by
 * field name.
 */
using PoolPartyPanic.Assets.Scripts.Guest.State.States.Tutorial;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.UI.Triggerables;
using UnityEngine;

namespace PoolPartyPanic.Host
{
    /// <summary>
    /// The tutorial level's part: the TutorialEventHandleManager with a dialog (a Text and a dismiss button) for each event
    /// it listens to, and the tutorial guest's sequence. The two lightning dialogs are left out: no event shows them.
    /// </summary>
    public static class LevelTutorial
    {
        /// <summary>
        /// Each row has three columns: the manager field name passed to Host.Build.Set, the panel's
        /// object name, and the text shown. Field and panel names differ in places, as with
        /// _playerUsedActionToolDialog and PlayerUsedTowelDialog, so edit each column as it stands.
        /// </summary>
        private static readonly string[,] Dialogs =
        {
            { "_levelLoadedEventDialog", "LevelLoadedDialog", "Welcome to the pool! Keep the guests cool and happy until the end of the day." },
            { "_guestJoinedQueueDialog", "GuestJoinedQueueDialog", "A guest is queueing at the gate." },
            { "_guestEnteredParkDialog", "GuestEnteredParkDialog", "A guest has entered the park. The sun heats them up: keep an eye on them." },
            { "_guestCaughtFireDialog", "GuestCaughtFireDialog", "A guest caught fire! Put the fire out before they burn." },
            { "_guestBurnedDialog", "GuestBurnedDialog", "A guest burned to a crisp. Don't let it happen again!" },
            { "_guestSlappedDialog", "GuestSlappedDialog", "You slapped a guest with your towel." },
            { "_guestLuredDialog", "GuestLuredDialog", "The guest follows your whistle." },
            { "_guestExtinghuisedDialog", "GuestExtinguishedDialog", "You put the fire out." },
            { "_guestClosedParasolDialog", "GuestClosedParasolDialog", "A guest closed a parasol. Open it again to keep the sunbed in the shade." },
            { "_playerPickedUpPickupDialog", "PlayerPickedUpPickupDialog", "You picked it up." },
            { "_playerDroppedPickupableDialog", "PlayerDroppedPickupDialog", "You dropped it." },
            { "_playerUsedPickupDialog", "PlayerUsedPickupDialog", "You used what you hold." },
            { "_playerUsedInteractableDialog", "PlayerUsedInteractableDialog", "Well done: a parasol shades its sunbed, sunscreen protects the guest lying on it." },
            { "_playerUsedActionToolDialog", "PlayerUsedTowelDialog", "You swung your towel: slap guests to move them." },
            { "_playerUsedAlarmToolDialog", "PlayerUsedWhistleDialog", "You blew your whistle: guests near you follow you." },
            { "_playerEntersPickupableTriggerDialog", "PlayerEntersPickupDialog", "You can pick this up." },
            { "_playerLeftPickupableTriggerDialog", "PlayerLeavesPickupDialog", "You walked away from it." },
            { "_playerEntersInteractableTriggerDialog", "PlayerEntersInteractableDialog", "You can use this." },
            { "_playerLeftInteractableTriggerDialog", "PlayerLeavesInteractableDialog", "You walked away from it." }
        };

        public static void Build(Transform levelRoot, SceneConfig config)
        {
            // Non-tutorial levels keep their config unchanged and get no dialogs.
            if (!config.IsTutorial)
            {
                return;
            }

            // The tutorial guest enters, walks, then lies on a sunbed, stands around and goes swimming.
            config.GuestConfig.UseTutorialSequence = true;
            // TutorialState.NextInSequence takes Sequence[0] and shortens the array by one, so the
            // guest runs these in this order after entering the park.
            config.GuestConfig.TutorialSequence = new[] { TutorialStates.RestingOnChair, TutorialStates.Idle, TutorialStates.Swimming };

            GameObject root = Host.Build.UIObject("Tutorial", levelRoot);
            TutorialEventHandleManager manager = Host.Build.Add<TutorialEventHandleManager>(root);
            // GetLength(0) counts the rows, 19 here; the second dimension holds the three columns.
            for (int i = 0; i < Dialogs.GetLength(0); i++)
            {
                GameObject panel = Host.Build.UIObject(Dialogs[i, 1], root.transform);
                TriggerableDialog dialog = Host.Build.Add<TriggerableDialog>(panel);
                Host.Build.Text("Text", panel.transform, Dialogs[i, 2]);
                // The button calls this panel's own dialog, so each panel dismisses only itself.
                Host.Build.Button("DismissButton", panel.transform, dialog.Dismiss);
                // Hidden at build time; nothing in this method shows a panel again.
                panel.SetActive(false);
                // Links the dialog into the manager under the name in column 0.
                Host.Build.Set(manager, Dialogs[i, 0], dialog);
            }
        }
    }
}
