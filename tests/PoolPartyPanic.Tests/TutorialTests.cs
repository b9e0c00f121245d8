using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Guest.State;
using PoolPartyPanic.Assets.Scripts.Guest.State.States;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.UI.Triggerables;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using PlayerComponent = PoolPartyPanic.Assets.Scripts.Player.Player;

namespace PoolPartyPanic.Tests
{
    /// <summary>
    /// Level 1, the tutorial: its dialogs and its guests.
    /// </summary>
    public class TutorialTests : HostTest
    {
        public TutorialTests()
        {
            // The same guests, states and rolls on every run.
            Random.InitState(7);
        }

        /// <summary>From the main menu into level 1; returns what the load printed.</summary>
        private string LoadTutorial()
        {
            return Run("click Play", "wait 4", "click LeftLevelButton", "wait 2");
        }

        private static PlayerComponent Player
        {
            get { return GameManager.Instance.Player; }
        }

        private static bool DialogShown
        {
            get { return Object.FindObjectOfType<TriggerableDialog>() != null; }
        }

        private string PointAt(Vector3 world)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(world);
            return Run(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", screen.x, screen.y));
        }

        /// <summary>Walks (left button held) to the point until the player is that near it or a dialog comes up; returns what
        /// it printed. The mouse points past the point: the player's own body hides the ground just behind him from the camera.</summary>
        private string WalkTo(Vector3 point, float near)
        {
            string output = Run("mousebutton 0 down");
            // A dialog pauses the game and the player no longer moves, so the walk stops on it.
            // The 200 cap ends a walk that never arrives.
            for (int i = 0; i < 200 && !DialogShown && Vector3.Distance(point, Player.transform.position) > near; i++)
            {
                output += PointAt(point + (point - Player.transform.position).normalized * 3f);
            }
            return output + Run("mousebutton 0 up");
        }

        /// <summary>The guest nearest to the player among those walking about (or in one of those states) within 25 m, waiting for one.</summary>
        private Guest StrollingGuest(params GuestStates[] states)
        {
            if (states.Length == 0)
            {
                states = new[] { GuestStates.Walking, GuestStates.WalkingTowards, GuestStates.Idle };
            }
            List<Guest> guests = new List<Guest>();
            // At most 100 × 0.25 s = 25 s of game time. If no guest is found, guests[0] below
            // throws and fails the test.
            for (int i = 0; i < 100 && guests.Count == 0; i++)
            {
                guests = GuestManager.Instance.LivingGuests.FindAll(guest => guest.IsInPark && !guest.IsOnFire
                    && System.Array.IndexOf(states, guest.StateController.CurrentState.GetState()) >= 0
                    && Vector3.Distance(guest.transform.position, Player.transform.position) < 25f);
                if (guests.Count == 0)
                {
                    Run("wait 0.25");
                }
            }
            // The nearest guest comes first, so the walks and the whistle reach it soonest.
            guests.Sort((a, b) => Vector3.Distance(a.transform.position, Player.transform.position).CompareTo(Vector3.Distance(b.transform.position, Player.transform.position)));
            return guests[0];
        }

        /// <summary>Runs frames until that dialog comes up (dismissing no other); returns what they printed.</summary>
        private string Until(string dialog)
        {
            string output = "";
            // At most 200 × 0.25 s = 50 s of game time. Another dialog coming up first pauses the
            // game, so no more time passes and the loop runs out.
            for (int i = 0; i < 200 && !output.Contains("+ Tutorial/" + dialog + "/Text"); i++)
            {
                output += Run("wait 0.25");
            }
            return output;
        }

        /// <summary>The dialog came up in that output and holds the game still until its dismiss button resumes it.</summary>
        private void Shown(string dialog, string output)
        {
            Assert.Contains("+ Tutorial/" + dialog + "/Text: Text", output);
            Assert.True(GameManager.Instance.Paused);
            // Paused could be only a flag. Time.time staying equal across a second of frames shows
            // that game time is actually held.
            float time = Time.time;
            Run("wait 1");
            Assert.Equal(time, Time.time);
            Assert.Contains("- Tutorial/" + dialog + "/Text", Run("click Tutorial/" + dialog + "/DismissButton"));
            Assert.False(GameManager.Instance.Paused);
        }

        /// <summary>Plays on for that many seconds, dismissing each tutorial dialog as it comes.</summary>
        private void PlayDismissing(int seconds)
        {
            for (int i = 0; i < seconds; i++)
            {
                Run("wait 1");
                // Dismissing one dialog can bring up the next at once, so the loop clicks until
                // none is left.
                while (DialogShown)
                {
                    Run("click DismissButton");
                }
            }
        }

        [Fact]
        public void EachDialogComesUpTheFirstTimeItsEventHappensPausesAndItsButtonResumes()
        {
            // The keys pressed below (A towel, W whistle, Space pickup, E interact) are those of
            // this control scheme.
            Run("click Settings", "click ControlSchemeRight", "click Back");
            Shown("LevelLoadedDialog", LoadTutorial());
            Run("mouse 960 540", "click ContinueButton");
            Shown("GuestJoinedQueueDialog", Until("GuestJoinedQueueDialog"));
            Shown("GuestEnteredParkDialog", Until("GuestEnteredParkDialog"));

            Shown("PlayerUsedTowelDialog", Run("press A", "wait 1"));
            Shown("PlayerUsedWhistleDialog", Run("press W", "wait 1"));
            // The wait below is counted from this press, so the whistle is off its cooldown 10 s
            // later. For example, with whistled = 30 and Time.time = 36.5, it waits 3.5 s.
            float whistled = Time.time;

            // The extinguisher: walked up to (along the axes: a turned player's box would reach into the ice bucket's
            // trigger by the start), picked up, sprayed once.
            Vector3 extinguisher = GameObject.Find("Extinguisher").transform.position;
            WalkTo(new Vector3(0f, 0f, extinguisher.z), 0.3f);
            Shown("PlayerEntersPickupDialog", WalkTo(extinguisher, 0.8f));
            // The first walk ends as soon as the dialog comes up, short of the extinguisher, so
            // the second walk finishes the approach before Space can reach it.
            WalkTo(extinguisher, 0.8f);
            Shown("PlayerPickedUpPickupDialog", Run("press Space", "wait 1"));
            Shown("PlayerUsedPickupDialog", Run("key A down", "wait 0.5"));
            Run("key A up", "wait 0.1");

            // The sun's work of a few minutes at once: a guest's heat reaches 100 and it catches fire. The whistle, off its
            // cooldown, lures it to the player, who puts it out with the extinguisher as it comes.
            Run("wait " + (whistled + 10f - Time.time).ToString(CultureInfo.InvariantCulture));
            Guest burning = StrollingGuest();
            burning.HeatController.HeatLevel = 100f;
            Shown("GuestCaughtFireDialog", Run("wait 0.1"));
            Shown("GuestLuredDialog", Run("press W", "wait 1"));
            string sprayed = Run("key A down");
            for (int i = 0; i < 300 && !DialogShown; i++)
            {
                sprayed += PointAt(burning.transform.position + (burning.transform.position - Player.transform.position).normalized * 3f);
            }
            Shown("GuestExtinguishedDialog", sprayed);
            Run("key A up");

            // Another guest catches fire (that dialog has been seen) and burns.
            StrollingGuest().HeatController.HeatLevel = 100f;
            Shown("GuestBurnedDialog", Until("GuestBurnedDialog"));
            Shown("PlayerDroppedPickupDialog", Run("press Space", "wait 1"));
            Shown("PlayerLeavesPickupDialog", WalkTo(Vector3.zero, 0.5f));

            // The parasol of a free sunbed: walked up to from behind the row of sunbeds (passing by none of the others),
            // opened, walked away from.
            Sunbed sunbed = System.Array.Find(Object.FindObjectsOfType<Sunbed>(), bed => !bed.IsOccupied);
            Vector3 byParasol = sunbed.Parasol.transform.position + new Vector3(0.9f, 0f, -0.9f);
            WalkTo(new Vector3(2f, 0f, -11f), 0.5f);
            Shown("PlayerEntersInteractableDialog", WalkTo(byParasol, 0.3f));
            // As with the extinguisher, the walk that brought up the dialog stopped short of the
            // parasol, so this one finishes it.
            WalkTo(byParasol, 0.3f);
            Shown("PlayerUsedInteractableDialog", Run("press E", "wait 1"));
            Shown("PlayerLeavesInteractableDialog", WalkTo(Vector3.zero, 0.5f));

            // A guest walking about stops to look around and gets the towel.
            Guest slapped = StrollingGuest(GuestStates.Walking, GuestStates.Idle);
            // Stopped so the guest is still there when the player comes within 2.2 m.
            slapped.Agent.Stop();
            WalkTo(slapped.transform.position, 2.2f);
            Shown("GuestSlappedDialog", Run("press A", "wait 1"));

            // A guest lies down on that sunbed and, standing up, closes the parasol (its ChanceClosingParasol roll, made sure of).
            SceneManager.Instance.CurrentSceneInfo.GuestConfig.States.ChanceClosingParasol = 100f;
            Guest lying = StrollingGuest();
            lying.transform.position = sunbed.GuestStartAnimTransform.position;
            lying.StateController.OverrideCurrentState(new RestingOnSunbedState(true));
            Shown("GuestClosedParasolDialog", Until("GuestClosedParasolDialog"));

            // Nothing comes up a second time: more towels, whistles, guests coming in, pickups walked by.
            Run("press A", "wait 11", "press W", "wait 30");
            WalkTo(GameObject.Find("SunscreenBottle").transform.position, 0.8f);
            WalkTo(Vector3.zero, 0.5f);
            MatchCollection shown = Regex.Matches(Output, @"\+ Tutorial/(\w+)/Text");
            // 19 lines shown and 19 distinct names together mean no dialog came up twice.
            Assert.Equal(19, shown.Count);
            Assert.Equal(19, shown.Select(m => m.Groups[1].Value).Distinct().Count());
        }

        [Fact]
        public void TheTutorialGuestEntersThenRunsItsSequenceAndTheTutorialSavesNoStars()
        {
            // The states the first guest switches to, by how many steps of its sequence were left at the switch.
            Guest first = null;
            Dictionary<int, List<GuestStates>> byStepsLeft = new Dictionary<int, List<GuestStates>>();
            GuestEventManager.Instance.GuestSwitchedStateEvent += (guest, state) =>
            {
                // The first guest to switch state is taken as the one to follow; it is checked to
                // be the tutorial guest at the end.
                first = first ?? guest;
                if (guest == first)
                {
                    // The key is the number of sequence steps left at the moment of the switch.
                    if (!byStepsLeft.ContainsKey(guest.Sequence.Length))
                    {
                        byStepsLeft[guest.Sequence.Length] = new List<GuestStates>();
                    }
                    byStepsLeft[guest.Sequence.Length].Add(state);
                }
            };

            Run("click Settings", "click ControlSchemeRight", "click Back");
            LoadTutorial();
            Run("click DismissButton", "click ContinueButton");
            PlayDismissing(60);
            // Two whistles: the second target done.
            Run("press W");
            // 11 s is more than the 10 s cooldown waited out in the other test, so the second
            // press counts.
            PlayDismissing(11);
            Run("press W");
            PlayDismissing(140);

            // It entered as every guest does (and walked on), then took its next states from its sequence, in order.
            Assert.True(first.IsTutorialGuest);
            // Only the first two switches are checked while three steps are left; later ones there
            // are not fixed.
            Assert.Equal(new[] { GuestStates.EnterPark, GuestStates.Walking }, byStepsLeft[3].Take(2));
            Assert.Contains(GuestStates.RestingOnChair, byStepsLeft[2]);
            Assert.Contains(GuestStates.Idle, byStepsLeft[1]);
            Assert.Equal(GuestStates.Swimming, byStepsLeft[0][0]);

            // The day is over: its star is saved for the level, none counts toward the stars that unlock levels.
            Assert.Contains("ResultsPanel/Target2Text: Text \"Blow the whistle more than 1 time: done (2)\"", Output);
            Assert.Equal(1, PlayerPrefs.GetInt("L1S=SSTAR"));
            // PlayerPrefs.GetInt gives 0 for a key that was never written, so this holds whether
            // or not the key exists.
            Assert.Equal(0, PlayerPrefs.GetInt("STARSPROG"));
        }
    }
}
