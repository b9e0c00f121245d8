/*
 * Drives level 2 of the game through text commands (clicks and waits) and checks guest behaviour
 * against the scene's GuestConfig: spawning and the entrance queue, the weighted state pick, heat
 * in sun, shade and water, catching and spreading fire, and the lifeguard's slap and whistle. Each
 * test calls LoadLevelTwo first, which seeds Random and subscribes to the satisfaction and
 * state-change events that fill the two recording lists. Most tests then write chance weights or
 * timings into the config before PlayUntilAllGuestsAreIn, so the values are in place before any
 * guest is in the park. Timings are checked by advancing the clock in fixed waits and asserting
 * ranges, so the wait sizes and the tolerances depend on each other.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Guest.Config;
using PoolPartyPanic.Assets.Scripts.Guest.State;
using PoolPartyPanic.Assets.Scripts.Guest.State.States;
using PoolPartyPanic.Assets.Scripts.Level;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Utils;
using PoolPartyPanic.Host;
using UnityEngine;
using Xunit;

namespace PoolPartyPanic.Tests
{
    /// <summary>
    /// Guests on level 2 (at most 5, one every 2 s): spawning, the entrance queue, their states in the park, heat, fire and burning to a crisp.
    /// </summary>
    public class GuestTests : HostTest
    {
        /// <summary>
        /// Every (guest, value) the satisfaction event reports, in arrival order; a reason is
        /// recognised only by its value, so two reasons with equal values in the config would be
        /// counted together.
        /// </summary>
        private readonly List<KeyValuePair<Guest, float>> _satisfaction = new List<KeyValuePair<Guest, float>>();
        /// <summary>
        /// Every state change in arrival order; the chance test clears it before each forced pick
        /// so that Last returns the pick just made.
        /// </summary>
        private readonly List<KeyValuePair<Guest, GuestStates>> _switches = new List<KeyValuePair<Guest, GuestStates>>();

        /// <summary>
        /// Read on each access, so counts taken from it reflect the spawns and deaths up to that
        /// moment, as the burn test relies on when it compares Count before and after.
        /// </summary>
        private static List<Guest> Guests
        {
            get { return GuestManager.Instance.LivingGuests; }
        }

        /// <summary>
        /// Tests write fields of this object to set up a case; the assertions only hold if the game
        /// reads these same fields after the change.
        /// </summary>
        private static GuestConfig Config
        {
            get { return SceneManager.Instance.CurrentSceneInfo.GuestConfig; }
        }

        /// <summary>Level 2 through the level select, up to its targets panel; the test listens to the guests' satisfaction and state changes.</summary>
        private void LoadLevelTwo()
        {
            // Seeding before the level loads makes the spawn sides and state rolls repeat on every
            // run.
            Random.InitState(2);
            // Ends on the targets panel; the spawning test shows no guest appears until
            // ContinueButton is clicked.
            Run("click Play", "wait 1", "click MiddleLevelButton", "wait 2");
            // Subscribed after the load, so only events from this level are recorded; the handlers
            // stay attached for the rest of the test.
            GuestEventManager.Instance.GuestGetsSatisfiedEvent += (guest, value) => _satisfaction.Add(new KeyValuePair<Guest, float>(guest, value));
            GuestEventManager.Instance.GuestSwitchedStateEvent += (guest, state) => _switches.Add(new KeyValuePair<Guest, GuestStates>(guest, state));
        }

        /// <summary>The weights of the random state pick (the level's scene file holds them).</summary>
        private static void Chances(float idle, float swimming, float chair, float wandering, float slide)
        {
            // The weights are relative, not percentages: the chance test uses 1 for the picked
            // state and 0 elsewhere.
            StateConfig states = Config.States;
            states.ChanceIdle = idle;
            states.ChanceSwimming = swimming;
            states.ChanceRestingOnChair = chair;
            states.ChanceWandering = wandering;
            states.ChanceUseSlide = slide;
        }

        /// <summary>Continues past the targets panel and plays until all 5 guests have walked into the park.</summary>
        private void PlayUntilAllGuestsAreIn()
        {
            Run("click ContinueButton");
            // At most 120 half-second waits, i.e. 60 s of game time; if the park still holds fewer
            // than 5 the Assert below fails instead of looping forever.
            for (int i = 0; i < 120 && GuestManager.Instance.GuestsInParkCounter < 5; i++)
            {
                Run("wait 0.5");
            }
            Assert.Equal(5, GuestManager.Instance.GuestsInParkCounter);
        }

        private int Satisfied(float value)
        {
            // Exact float equality, so the value must be passed through unchanged from the config
            // to the event.
            return _satisfaction.Count(s => s.Value == value);
        }

        private static bool InThePool(Vector3 p)
        {
            // Only x and z are compared, so a guest counts as in the pool at any height above or
            // below the water box.
            Bounds water = LevelWorld.PoolWater;
            return p.x >= water.min.x && p.x <= water.max.x && p.z >= water.min.z && p.z <= water.max.z;
        }

        // ---- spawning ----

        [Fact]
        public void GuestsAppearAtTheSpawnpointsEverySpawningDelayUpToTheMaximum()
        {
            LoadLevelTwo();
            // Five seconds on the targets panel with no spawn line in the output.
            Assert.DoesNotContain("has been spawned", Run("wait 5"));

            Run("click ContinueButton");
            string first = "";
            // At most 90 steps of 0.03 s (2.7 s); the loop stops on the first chunk of output
            // holding a spawn line, which `first` then keeps for the two matches below.
            for (int frame = 0; frame < 90 && !first.Contains("has been spawned"); frame++)
            {
                first = Run("wait 0.03");
            }
            Assert.Matches(@"\[Development\] Guest\[\d+\] \(UnityEngine.GameObject\) has been spawned", first);
            // The spawn position is x = -3 or 3 at z = -55; the seeded roll decides which side.
            Assert.Matches(@"\+ Guest\[\d+\] \((-3|3), 0, -55\)", first);
            Assert.Single(Guests);

            // With spawns 2 s apart: 2.1 s after the first brings exactly one more (at +2);
            // another 6.1 s reaches +8.2, covering spawns at +4, +6 and +8, three more for a total
            // of 5. The final 10 s adds none because 5 is the maximum.
            Assert.Single(Regex.Matches(Run("wait 2.1"), "has been spawned"));
            Assert.Equal(2, Guests.Count);
            Assert.Equal(3, Regex.Matches(Run("wait 6.1"), "has been spawned").Count);
            Assert.Equal(5, Guests.Count);
            Assert.DoesNotContain("has been spawned", Run("wait 10"));
            Assert.Equal(5, Guests.Count);
        }

        // ---- entering ----

        [Fact]
        public void GuestsQueueAtTheEntranceWaitAtTheGateAndWalkIn()
        {
            LoadLevelTwo();
            // Four seconds at the gate keeps the queue long enough that the 0.25 s samples catch
            // the second guest standing in its waiting spot.
            Config.States.SecondsAtGate = 4f;
            Entrance entrance = Object.FindObjectOfType<Entrance>();
            List<Vector3> walkedIn = new List<Vector3>();
            GuestEventManager.Instance.GuestEntersParkEvent += (guest, gate) => walkedIn.Add(guest.transform.position);
            Run("click ContinueButton");

            bool secondWaitsBehind = false;
            // At most 200 quarter-second waits, 50 s of game time.
            for (int i = 0; i < 200 && GuestManager.Instance.GuestsInParkCounter < 5; i++)
            {
                Run("wait 0.25");
                // The line can be null before the entrance has built it; it is treated as empty
                // then.
                List<Guest> line = entrance.GuestsInLine ?? new List<Guest>();
                Assert.All(line, guest => Assert.False(guest.IsInPark));
                // The second in line's spot is 3 m behind the entrance along its backward
                // direction, matched within 0.1 m.
                if (line.Count >= 2 && Vector3.Distance(line[1].transform.position, entrance.transform.position - entrance.transform.forward * 3f) < 0.1f)
                {
                    secondWaitsBehind = true;
                }
            }
            Assert.True(secondWaitsBehind, "the second in line waits 3 m behind the gate");
            Assert.Equal(5, GuestManager.Instance.GuestsInParkCounter);
            Assert.Empty(entrance.GuestsInLine);
            // Counts the sound lines in all output so far; each of the 5 entries plays one.
            Assert.Equal(5, Regex.Matches(Output, "♪ GuestEnteredPark").Count);
            Assert.Equal(5, Satisfied(Config.Satisfaction.EntersPark));
            foreach (Guest guest in Guests)
            {
                Assert.True(guest.IsInPark);
                Assert.Equal("Guest", LayerMask.LayerToName(guest.gameObject.layer));
            }
            // Each walked DistanceFowardAtEnter (10 m) through the gate.
            Assert.Equal(5, walkedIn.Count);
            // Each position recorded at the enter event lies within 1 m of the point 10 m in front
            // of the entrance.
            Assert.All(walkedIn, position => Assert.True(Vector3.Distance(position, entrance.transform.position + entrance.transform.forward * 10f) < 1f));
        }

        // ---- states in the park ----

        [Fact]
        public void IdleGuestsStandStill()
        {
            LoadLevelTwo();
            // Idle gets all the weight, so every pick in the park is Idle.
            Chances(100f, 0f, 0f, 0f, 0f);
            PlayUntilAllGuestsAreIn();

            Run("wait 11");
            Assert.All(Guests, guest => Assert.Equal(GuestStates.Idle, guest.CurrentGuestState));
            // The animator's IdleNumb stays within 0 to 3 for every idle guest.
            Assert.All(Guests, guest => Assert.InRange(guest.Animator.GetInteger("IdleNumb"), 0, 3));
            // Another 3 s brings no output line naming a guest, i.e. nothing new happens to them.
            Assert.DoesNotContain("Guest[", Run("wait 3"));
        }

        [Fact]
        public void SwimmingGuestsSwimInThePoolAndPickOneNextStateWhenTheSwimEnds()
        {
            LoadLevelTwo();
            Chances(0f, 100f, 0f, 0f, 0f);
            PlayUntilAllGuestsAreIn();

            // Thirty seconds gives every guest time to walk to the pool and be swimming when
            // checked.
            Run("wait 30");
            foreach (Guest guest in Guests)
            {
                Assert.Equal(GuestStates.Swimming, guest.CurrentGuestState);
                Assert.True(guest.IsInWater);
                Assert.True(guest.Animator.GetBool("isSwimming"));
                Assert.True(InThePool(guest.transform.position), guest.name + " at " + guest.transform.position);
            }

            // A swim lasts MaxTimeSwim (20 s) and hands over to one next state.
            Guest swimmer = Guests[0];
            // The switch count before the window; the difference counts only changes during the
            // next wait.
            int before = _switches.Count(s => s.Key == swimmer);
            Run("wait 41");
            // 41 s is just over two 20 s swims, so depending on where the current swim stands when
            // the window opens, 2 or 3 state changes fall inside it.
            Assert.InRange(_switches.Count(s => s.Key == swimmer) - before, 2, 3);
        }

        [Fact]
        public void RestingGuestsLieDownOnFreeSunbedsRestStandUpAndCloseTheParasol()
        {
            List<Guest> layedDown = new List<Guest>();
            Dictionary<Guest, float> rested = new Dictionary<Guest, float>();
            LoadLevelTwo();
            Chances(0f, 0f, 100f, 0f, 0f);
            // Closing the parasol is certain, and the rest time is fixed at 30 s so the measured
            // rest can be checked to a tenth of a second.
            Config.States.ChanceClosingParasol = 100f;
            Config.States.MinTimeChair = 30;
            Config.States.MaxTimeChair = 30;
            Config.States.MaxTimeWander = 2;
            GuestEventManager.Instance.GuestLayedDownEvent += guest =>
            {
                if (!layedDown.Contains(guest)) layedDown.Add(guest);
                // Stores minus the lie-down time; adding the stand-up time later leaves the
                // elapsed time, and a negative value means still lying. Only a guest's first
                // lie-down is kept. Example: down at 40.0, up at 71.55 gives 31.55.
                if (!rested.ContainsKey(guest)) rested[guest] = -Time.time;
            };
            GuestEventManager.Instance.GuestStoodUpEvent += guest =>
            {
                if (rested[guest] < 0f) rested[guest] += Time.time;
            };
            Sunbed[] sunbeds = Object.FindObjectsOfType<Sunbed>();
            // The level has three sunbeds, so with five resting guests two must find every bed
            // taken.
            Assert.Equal(3, sunbeds.Length);
            PlayUntilAllGuestsAreIn();

            // The lifeguard opens every parasol.
            PlayerInteractionHandler lifeguard = GameManager.Instance.Player.Interactions;
            foreach (Sunbed sunbed in sunbeds)
            {
                // Pointing the interaction handler straight at the parasol lets the lifeguard open
                // it without walking there.
                lifeguard.Interactable = sunbed.Parasol;
                lifeguard.Interact();
            }
            Run("wait 1");
            Assert.Equal(3, Regex.Matches(Output, "♪ ParasolOpening").Count);
            Assert.All(sunbeds, sunbed => Assert.Equal(Parasol.ParasolState.Open, sunbed.Parasol.CurrentState));

            // Three guests lie down, one on each bed; the other two find every bed taken.
            for (int i = 0; i < 60 && layedDown.Count < 3; i++)
            {
                Run("wait 0.5");
            }
            // The first three guests to lie down, one per bed.
            List<Guest> resting = layedDown.Take(3).ToList();
            Assert.Equal(3, resting.Count);
            foreach (Sunbed sunbed in sunbeds)
            {
                Assert.True(sunbed.IsOccupied);
                Assert.Contains(sunbed.Guest, resting);
                // Exact equality: the guest is placed precisely at the bed's start-animation
                // point.
                Assert.Equal(sunbed.GuestStartAnimTransform.position, sunbed.Guest.transform.position);
                Assert.Equal(GuestStates.RestingOnChair, sunbed.Guest.CurrentGuestState);
                Assert.False(sunbed.Guest.Agent.enabled);
            }
            // At most 15 s of waiting for the first CantFindBed satisfaction.
            for (int i = 0; i < 30 && Satisfied(Config.Satisfaction.CantFindBed) == 0; i++)
            {
                Run("wait 0.5");
            }
            Assert.True(Satisfied(Config.Satisfaction.CantFindBed) >= 1, "a guest found every sunbed taken");

            // Each rests MinTimeChair..MaxTimeChair (here 30 s) after lying down, stands up (1.5 s), closes its parasol and walks on.
            for (int i = 0; i < 80 && resting.Any(guest => rested[guest] < 0f); i++)
            {
                Run("wait 0.5");
            }
            // 30 s of rest plus 1.5 s standing up gives 31.5; the extra tenth covers the
            // half-second sampling of the event times against the frame clock.
            Assert.All(resting, guest => Assert.InRange(rested[guest], 31.5f, 31.6f));
            Assert.True(Satisfied(Config.Satisfaction.LayDown) >= 3);
            Assert.Equal(3, Regex.Matches(Output, "♪ ParasolClosing").Count);
            Assert.All(sunbeds, sunbed => Assert.Equal(Parasol.ParasolState.Closed, sunbed.Parasol.CurrentState));
        }

        [Fact]
        public void AGuestCatchingFireWhileTurningOntoItsSunbedLeavesTheSunbedFree()
        {
            LoadLevelTwo();
            Chances(0f, 0f, 0f, 100f, 0f);
            PlayUntilAllGuestsAreIn();
            Guest guest = Guests[0];
            // Forces this guest into the sunbed state at once instead of waiting for a roll; the
            // others keep wandering.
            guest.StateController.OverrideCurrentState(new RestingOnSunbedState(false));

            // Taken, but not yet lain on: the guest is turning to lie down.
            Sunbed sunbed = null;
            for (int frame = 0; frame < 900 && sunbed == null; frame++)
            {
                Run("wait 0.03");
                // A bed that is occupied but has no Guest yet is taken by a guest that has not
                // lain down; polled every 0.03 s for up to 27 s.
                sunbed = Object.FindObjectsOfType<Sunbed>().FirstOrDefault(bed => bed.IsOccupied && bed.Guest == null);
            }
            Assert.NotNull(sunbed);
            // Setting heat straight to 100 sets the guest on fire within the next second.
            guest.HeatController.HeatLevel = 100f;
            Run("wait 1");
            Assert.True(guest.IsOnFire);
            Assert.Null(sunbed.Guest);
            Assert.False(sunbed.IsOccupied);
        }

        [Fact]
        public void SlidingGuestsWalkToTheSlideAndSlideIntoThePool()
        {
            LoadLevelTwo();
            Chances(0f, 0f, 0f, 0f, 100f);
            List<Guest> landed = new List<Guest>();
            GuestEventManager.Instance.GuestExitedSlideEvent += (guest, slide) => landed.Add(guest);
            PlayUntilAllGuestsAreIn();

            // Distinct because a guest may slide more than once before all five have; at most 60
            // s.
            for (int i = 0; i < 120 && landed.Distinct().Count() < 5; i++)
            {
                Run("wait 0.5");
            }
            Assert.Equal(5, landed.Distinct().Count());
            Assert.True(Regex.Matches(Output, "♪ GuestStartedUsingSlide").Count >= 5);
            Assert.True(Regex.Matches(Output, "♪ GuestLeavingSlide").Count >= 5);
            Assert.True(Satisfied(Config.Satisfaction.UsedSlide) >= 5);
            Slide slideObject = Object.FindObjectOfType<Slide>();
            // The last slide point is where a slider leaves the slide, and it lies inside the
            // pool's x-z extent.
            Vector3 end = slideObject.SlideTransforms[slideObject.SlideTransforms.Count - 1].position;
            Assert.True(InThePool(end));
            Assert.Contains(_switches, s => s.Key == landed[0] && s.Value == GuestStates.UsingSlide);
        }

        [Fact]
        public void WanderingGuestsWalkAroundTheParkAndStayDry()
        {
            LoadLevelTwo();
            Chances(0f, 0f, 0f, 100f, 0f);
            PlayUntilAllGuestsAreIn();

            // Six rounds of 5 s (30 s): in each one every guest must have moved and must still be
            // walking, dry and outside the pool area.
            for (int i = 0; i < 6; i++)
            {
                Dictionary<Guest, Vector3> before = Guests.ToDictionary(guest => guest, guest => guest.transform.position);
                Run("wait 5");
                foreach (Guest guest in Guests)
                {
                    Assert.Equal(GuestStates.Walking, guest.CurrentGuestState);
                    Assert.False(guest.IsInWater);
                    Assert.NotEqual(before[guest], guest.transform.position);
                    Assert.False(InThePool(guest.transform.position));
                }
            }
        }

        // ---- the rule of the state pick ----

        [Fact]
        public void TheChancesWeighIdleSwimmingSunbedWanderingAndSlideInThatOrder()
        {
            LoadLevelTwo();
            PlayUntilAllGuestsAreIn();
            Guest guest = Guests[0];
            // One weight per row set to 1, in the order Chances takes them; the matching expected
            // state shows which index each weight belongs to.
            float[][] only = { new[] { 1f, 0f, 0f, 0f, 0f }, new[] { 0f, 1f, 0f, 0f, 0f }, new[] { 0f, 0f, 1f, 0f, 0f }, new[] { 0f, 0f, 0f, 1f, 0f }, new[] { 0f, 0f, 0f, 0f, 1f } };
            GuestStates[] expected = { GuestStates.Idle, GuestStates.Swimming, GuestStates.RestingOnChair, GuestStates.Walking, GuestStates.UsingSlide };
            for (int i = 0; i < only.Length; i++)
            {
                Chances(only[i][0], only[i][1], only[i][2], only[i][3], only[i][4]);
                _switches.Clear();
                // Finishing the current state makes the controller pick the next one immediately,
                // so the last recorded switch is that pick.
                guest.StateController.StateFinished(null);
                Assert.Equal(expected[i], _switches.Last(s => s.Key == guest).Value);
            }

            // The roll falls in one of the weights, in proportion; a weight of 0 is never picked.
            Random.InitState(6);
            // The weights sum to 110, the top of the roll range. Expected counts: 11000 × 10 / 110
            // = 1000 and 11000 × 45 / 110 = 4500, checked within ±150 and ±300; the last weight of
            // 0 must get no roll at all.
            float[] chances = { 10f, 45f, 45f, 10f, 0f };
            int[] picked = new int[5];
            for (int i = 0; i < 11000; i++)
            {
                picked[Calculator.ChooseWeightedIndex(Random.Range(0f, 110f), chances)]++;
            }
            Assert.InRange(picked[0], 850, 1150);
            Assert.InRange(picked[1], 4200, 4800);
            Assert.InRange(picked[2], 4200, 4800);
            Assert.InRange(picked[3], 850, 1150);
            Assert.Equal(0, picked[4]);
        }

        // ---- heat ----

        [Fact]
        public void InTheSunAGuestHeatsUpAndInTheShadeOfAnOpenParasolItCoolsDown()
        {
            List<Guest> layedDown = new List<Guest>();
            LoadLevelTwo();
            Chances(0f, 0f, 100f, 0f, 0f);
            Config.States.MinTimeChair = 60;
            Config.States.MaxTimeChair = 60;
            // Two heat per second: 5 s adds 10, checked within ±0.2.
            Config.TemperatureConfig.HeatIncreaseSpeed = 2f;
            GuestEventManager.Instance.GuestLayedDownEvent += guest => layedDown.Add(guest);
            PlayUntilAllGuestsAreIn();
            for (int i = 0; i < 60 && layedDown.Count == 0; i++)
            {
                Run("wait 0.5");
            }
            Guest guest = layedDown[0];
            Sunbed sunbed = Object.FindObjectsOfType<Sunbed>().First(bed => bed.Guest == guest);

            // Lying on a sunbed under a closed parasol: the sun heats 2 per second.
            float heat = guest.HeatController.HeatLevel;
            Run("wait 5");
            Assert.InRange(guest.HeatController.HeatLevel - heat, 9.8f, 10.2f);
            // No step cap here: the loop waits however long heating to 50 takes.
            while (guest.HeatController.HeatLevel < 50f)
            {
                Run("wait 0.5");
            }

            // The lifeguard opens the parasol: in its shade the guest cools 5 per second, and once under 30 it is glad of it.
            PlayerInteractionHandler lifeguard = GameManager.Instance.Player.Interactions;
            lifeguard.Interactable = sunbed.Parasol;
            lifeguard.Interact();
            // One second for the parasol to open before the cooling rate is measured.
            Run("wait 1");
            heat = guest.HeatController.HeatLevel;
            Run("wait 2");
            // Two seconds in the shade at 5 per second take off 10.
            Assert.InRange(heat - guest.HeatController.HeatLevel, 9.8f, 10.2f);
            // Heat is still above 30 at this point, so the cooled satisfaction has not been
            // reported yet.
            Assert.Equal(0, _satisfaction.Count(s => s.Key == guest && s.Value == Config.Satisfaction.GuestCooled));
            // At most 20 s; at 5 per second even 100 reaches 0, where heat stays without going
            // negative.
            for (int i = 0; i < 40 && guest.HeatController.HeatLevel > 0f; i++)
            {
                Run("wait 0.5");
            }
            Assert.Equal(0f, guest.HeatController.HeatLevel);
            Assert.False(guest.IsOnFire);
            Assert.Equal(1, _satisfaction.Count(s => s.Key == guest && s.Value == Config.Satisfaction.GuestCooled));
        }

        [Fact]
        public void CoolWaterCoolsSwimmersAndWarmWaterWarmsThemToItsTemperature()
        {
            LoadLevelTwo();
            Chances(0f, 100f, 0f, 0f, 0f);
            // Three per second so that after 30 s every guest is above 20, giving the cool water
            // something to take off.
            Config.TemperatureConfig.HeatIncreaseSpeed = 3f;
            Pool pool = Object.FindObjectOfType<Pool>();
            PlayUntilAllGuestsAreIn();
            Run("wait 30");
            Assert.All(Guests, guest => Assert.True(guest.IsInWater));
            Assert.All(Guests, guest => Assert.True(guest.HeatController.HeatLevel > 20f));

            // At or under PoolCoolingPoint (20) the water cools 20 per second.
            pool.Heatlevel = 15f;
            Guest swimmer = Guests[0];
            float heat = swimmer.HeatController.HeatLevel;
            Run("wait 0.5");
            Assert.InRange(heat - swimmer.HeatController.HeatLevel, 9.5f, 10.5f);
            // Five seconds at 20 per second removes 100, so every swimmer ends at exactly 0.
            Run("wait 5");
            Assert.All(Guests, guest => Assert.Equal(0f, guest.HeatController.HeatLevel));

            // At or over PoolHeatinPoint (60) a swimmer takes the water's temperature.
            pool.Heatlevel = 70f;
            Run("wait 5");
            // After 5 s in 70-degree water each swimmer is within 1 below 70 and never above it.
            Assert.All(Guests, guest => Assert.InRange(guest.HeatController.HeatLevel, pool.Heatlevel - 1f, pool.Heatlevel));
        }

        [Fact]
        public void TooHotGuestsAreUnhappyOnceAndSunscreenBlocksTheSun()
        {
            LoadLevelTwo();
            Chances(0f, 0f, 0f, 100f, 0f);
            Config.TemperatureConfig.HeatIncreaseSpeed = 4f;
            PlayUntilAllGuestsAreIn();

            // With sunscreen (PrecentageSunBlock 100%) the sun doesn't heat.
            Guest creamed = Guests[Guests.Count - 1];
            // Blocks all of the sun; the guest reports the creamed satisfaction once, straight
            // away.
            creamed.GuestInteractionHandler.ApplySunscreen(100f, 30f);
            Assert.True(creamed.HasSunscreen);
            Assert.Equal(1, _satisfaction.Count(s => s.Key == creamed && s.Value == Config.Satisfaction.GetCreamed));
            float heat = creamed.HeatController.HeatLevel;
            Run("wait 3");
            // Exact equality over 3 s: the creamed guest gains no heat at all.
            Assert.Equal(heat, creamed.HeatController.HeatLevel);

            // Over ToHotTreshhold (80) a guest is unhappy, once.
            Guest first = Guests[0];
            // At 4 per second the first guest passes 80 and reaches 95 without catching fire,
            // which happens only at 100.
            while (first.HeatController.HeatLevel < 95f)
            {
                Assert.False(first.IsOnFire);
                Run("wait 0.5");
            }
            // Several half-second checks fall above 80, yet the unhappy satisfaction is counted
            // once.
            Assert.Equal(1, _satisfaction.Count(s => s.Key == first && s.Value == Config.Satisfaction.ToHot));
        }

        // ---- fire ----

        [Fact]
        public void AtHundredAGuestCatchesFireAndAfterSecondsTillFireKillsBurnsToACrisp()
        {
            List<Guest> caughtFire = new List<Guest>();
            List<Guest> burned = new List<Guest>();
            LoadLevelTwo();
            Chances(0f, 0f, 0f, 100f, 0f);
            // Twenty per second brings a guest from 0 to 100 in 5 s.
            Config.TemperatureConfig.HeatIncreaseSpeed = 20f;
            GuestEventManager.Instance.GuestCaughtFire += guest => caughtFire.Add(guest);
            GuestEventManager.Instance.GuestBurnedToCrispEvent += guest => burned.Add(guest);
            // Clicks Continue directly, so fire can start before all guests are in; up to 1500 ×
            // 0.03 = 45 s.
            Run("click ContinueButton");
            for (int i = 0; i < 1500 && caughtFire.Count == 0; i++)
            {
                Run("wait 0.03");
            }

            Guest guest = caughtFire[0];
            float caught = Time.time;
            // Heat stops at exactly 100 once burning.
            Assert.Equal(100f, guest.HeatController.HeatLevel);
            Assert.True(guest.IsOnFire);
            Assert.Equal(1, GuestManager.Instance.BurnedGuestCounter);
            Assert.Contains("♪ GuestStartBurning", Output);
            // The fire particles count as playing from the moment they are started until stopped.
            Assert.True(guest.FireParticleSystem.isPlaying);
            // A burning guest's agent runs at GuestSpeed times the burning multiplier.
            Assert.Equal(Config.MovementConfig.GuestSpeed * Config.MovementConfig.BurningGuestSpeedMultiplier, guest.Agent.speed);
            Assert.Contains(_satisfaction, s => s.Key == guest && s.Value == Config.Satisfaction.OnFire);
            // Within 0.6 s the burning guest is walking in a panic.
            Run("wait 0.6");
            Assert.Equal(GuestStates.Walking, guest.CurrentGuestState);
            Assert.True(guest.Animator.GetBool("isInPanic"));

            // Smoke at a third (SmokeStart) and heavy smoke at 80% (HeavySmokeStart) of the 20 s SecondsTillFireKills.
            Run("wait 6.5");
            Assert.True(guest.SmokeLightParticleSystem.isPlaying);
            Assert.False(guest.SmokeHeavyParticleSystem.isPlaying);
            Run("wait 9.5");
            Assert.True(guest.SmokeHeavyParticleSystem.isPlaying);
            Assert.Empty(burned);

            // Counts and the GameObject are kept before death because the guest reads as null
            // afterwards.
            int living = Guests.Count;
            int inPark = GuestManager.Instance.GuestsInParkCounter;
            GameObject body = guest.gameObject;
            while (burned.Count == 0)
            {
                Run("wait 0.03");
            }
            // Death comes 20 s after catching fire, within 0.1 s for the 0.03 s steps.
            Assert.InRange(Time.time - caught, 20f, 20.1f);
            Assert.Same(guest, burned[0]);
            Assert.Contains("♪ GuestBurnedToCrisp", Output);
            Assert.Equal(1, GuestManager.Instance.KillCounter);
            Assert.Equal(living - 1, Guests.Count);
            Assert.DoesNotContain(guest, Guests);
            Assert.Equal(inPark - 1, GuestManager.Instance.GuestsInParkCounter);

            // What is left of it: the ash where it stood, no guest, body, agent or colliders.
            Assert.True(guest == null);
            Assert.Null(body.GetComponent<NavMeshAgent>());
            Assert.Null(body.GetComponent<Rigidbody>());
            Assert.Empty(body.GetComponents<Collider>());
            // The only child left is the spawned ash, placed where the body stands.
            Assert.Equal(1, body.transform.childCount);
            Transform ash = body.transform.GetChild(0);
            Assert.Equal("Ash(Clone)", ash.name);
            Assert.Equal(body.transform.position, ash.position);
            // No error line anywhere in the output of the whole run.
            Assert.DoesNotContain("ERROR", Output);
        }

        [Fact]
        public void FireSpreadsToGuestsWithinBurningRangeButNotFurther()
        {
            List<Guest> caughtFire = new List<Guest>();
            LoadLevelTwo();
            Chances(0f, 0f, 0f, 100f, 0f);
            // No sun heat, so the only heat source for the others is the spreading fire.
            Config.TemperatureConfig.HeatIncreaseSpeed = 0f;
            GuestEventManager.Instance.GuestCaughtFire += guest => caughtFire.Add(guest);
            PlayUntilAllGuestsAreIn();
            Guest burning = Guests[0];
            Guest near = Guests[1];
            Guest far = Guests[2];
            burning.HeatController.HeatLevel = 100f;
            // A single step is enough to ignite at 100.
            Run("wait 0.03");
            Assert.True(burning.IsOnFire);

            // TransmitFireRange is 2 m.
            near.transform.position = burning.transform.position + new Vector3(1.5f, 0f, 0f);
            far.transform.position = burning.transform.position + new Vector3(-4f, 0f, 0f);
            Run("wait 0.1");
            Assert.True(near.IsOnFire);
            Assert.False(far.IsOnFire);
            Assert.True(near.HeatController.HeatLevel >= 100f);
            // Order of catching fire: the one set to 100, then its neighbour, and no one else.
            Assert.Equal(new[] { burning, near }, caughtFire);
            Assert.Equal(2, Regex.Matches(Output, "♪ GuestStartBurning").Count);
            Assert.Equal(2, GuestManager.Instance.BurnedGuestCounter);
        }

        // ---- the lifeguard's tools on a guest ----

        [Fact]
        public void ASlappedGuestIsKnockedBackAwayFromTheLifeguardThenCarriesOn()
        {
            LoadLevelTwo();
            Chances(0f, 0f, 0f, 100f, 0f);
            PlayUntilAllGuestsAreIn();
            Guest guest = Guests[0];
            Player lifeguard = GameManager.Instance.Player;

            // The lifeguard stands 1.5 m from the guest, on the side away from the park's middle, and slaps it (what the towel does to each guest it hits).
            Vector3 start = guest.transform.position;
            // A unit direction from the guest toward x = 15, used as the park's middle here.
            Vector3 away = (new Vector3(15f, 0f, 0f) - start).normalized;
            // The lifeguard stands 1.5 m on the far side, so a push away from it points toward the
            // middle.
            lifeguard.transform.position = start - away * 1.5f;
            guest.GuestInteractionHandler.GetSlapped(lifeguard);
            // One step puts the guest in knock-back with its agent off and the stun particles
            // playing.
            Run("wait 0.03");
            Assert.Equal(GuestStates.KnockBack, guest.CurrentGuestState);
            Assert.True(guest.IsInKnockBack);
            Assert.False(guest.Agent.enabled);
            Assert.True(guest.StunParticleSystem.isPlaying);
            Assert.Contains("♪ GuestGetHitByTowel", Output);
            Assert.Equal(1, _satisfaction.Count(s => s.Key == guest && s.Value == Config.Satisfaction.GetSlapped));

            // Pushed away with KnockBackForce (10), slowing to a stop over SecondsStunned (1 s): about 5 m.
            Vector3 end = guest.transform.position;
            while (guest.CurrentGuestState == GuestStates.KnockBack)
            {
                // Recorded before each step, so when the loop exits `end` is the last position
                // still in knock-back.
                end = guest.transform.position;
                Run("wait 0.03");
            }
            Vector3 pushed = end - start;
            Assert.InRange(pushed.magnitude, 4.3f, 5.3f);
            // The push direction lies within about 18 degrees of `away` (cosine above 0.95).
            Assert.True(Vector3.Dot(pushed.normalized, away) > 0.95f, "pushed away from the lifeguard");
            Assert.False(guest.StunParticleSystem.isPlaying);
            Assert.False(guest.IsInKnockBack);
            Assert.Equal(GuestStates.Walking, guest.CurrentGuestState);
            Run("wait 1");
            // A second later the agent is on again and the guest has moved from where the push
            // ended.
            Assert.True(guest.Agent.enabled);
            Assert.NotEqual(end, guest.transform.position);
        }

        [Fact]
        public void ABurningGuestLuredByTheWhistleFollowsTheLifeguardThenCarriesOn()
        {
            LoadLevelTwo();
            Chances(0f, 0f, 0f, 100f, 0f);
            // Sixty seconds to burn, so the guest survives the roughly 8 s of following below.
            Config.TemperatureConfig.SecondsTillFireKills = 60f;
            PlayUntilAllGuestsAreIn();
            Player lifeguard = GameManager.Instance.Player;
            Guest guest = Guests[0];
            guest.HeatController.HeatLevel = 100f;
            Run("wait 0.6");
            Assert.True(guest.IsOnFire);

            // What the whistle does to each guest in its reach: only a burning guest follows.
            Guest calm = Guests.First(other => !other.IsOnFire);
            // A guest not on fire ignores the whistle and keeps its state.
            calm.GuestInteractionHandler.GetTaunted(lifeguard);
            Assert.NotEqual(GuestStates.FollowPlayer, calm.CurrentGuestState);
            guest.GuestInteractionHandler.GetTaunted(lifeguard);
            Assert.Equal(GuestStates.FollowPlayer, guest.CurrentGuestState);
            Assert.Contains("♪ GuestGetsLured", Output);

            // The lifeguard stands 12 m away, further into the park.
            Vector3 spot = guest.transform.position + (new Vector3(10f, 0f, 0f) - guest.transform.position).normalized * 12f;
            // Twenty-eight quarter steps (7 s); the lifeguard is put back on the spot before each
            // one so it stays there for the whole follow.
            for (int i = 0; i < 28; i++)
            {
                lifeguard.transform.position = spot;
                Run("wait 0.25");
            }
            Assert.Equal(GuestStates.FollowPlayer, guest.CurrentGuestState);
            // After 7 s the follower is within 1.5 m of the lifeguard's spot and still following.
            Assert.InRange(Vector3.Distance(guest.transform.position, spot), 0f, 1.5f);
            Run("wait 1");
            // Within the next second the follow has ended and the guest is walking again.
            Assert.Equal(GuestStates.Walking, guest.CurrentGuestState);
        }
    }
}
