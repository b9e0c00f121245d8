/*
 * Plays level 2 through the host's text commands, where each Run returns text that the assertions
 * search alongside the accumulated Output. Play fixes the random seed and picks a control scheme.
 * WalkTo and MouseWalkTo steer the player by repeatedly aiming the mouse beyond a moving target.
 * GuestsInThePark polls guests once a game second, and BurningGuest and LyingGuest force a guest
 * into the state a test needs. SprayAt chains WalkTo and mouse aiming into chase-and-spray rounds.
 * Every test ends by checking that no "Exception" text appeared anywhere in the run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Guest.State;
using PoolPartyPanic.Assets.Scripts.Guest.State.States;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using PlayerComponent = PoolPartyPanic.Assets.Scripts.Player.Player;

namespace PoolPartyPanic.Tests
{
    /// <summary>
    /// The pickups (ice bucket, super soaker with its tank and splash, extinguisher, sunscreen bottle) and the player's towel and whistle,
    /// played in level 2 with the keyboard (A use, Space pick up / drop, W whistle, left mouse walks) or the mouse alone.
    /// </summary>
    public class PickupTests : HostTest
    {
        /// <summary>
        /// The player is looked up on every access instead of being stored, because the level
        /// holding it only exists after Play has loaded it.
        /// </summary>
        private static PlayerComponent Player
        {
            get { return GameManager.Instance.Player; }
        }

        /// <summary>
        /// GameObject.Find returns null when no active object has that name, so a missing or
        /// already removed item throws a NullReferenceException here.
        /// </summary>
        private static T Item<T>(string name) where T : AbstractPickupable
        {
            return GameObject.Find(name).GetComponent<T>();
        }

        /// <summary>Level 2 through the level select, its targets panel closed and the countdown over.</summary>
        private void Play(bool keyboard)
        {
            // The same guest states and rolls on every run.
            UnityEngine.Random.InitState(2);
            // Clicking ControlSchemeRight once on the settings screen switches to the keyboard
            // scheme. When keyboard is false, the tests run in the mouse-only scheme.
            if (keyboard)
            {
                Run("click Settings", "click ControlSchemeRight", "click Back");
            }
            // The waits between clicks let each screen come up before its button is clicked.
            Run("click Play", "wait 1", "click MiddleLevelButton", "wait 2", "click ContinueButton", "wait 2");
            // The mouse rests by the player, so that with the mouse alone he stands still.
            Mouse(BesidePlayer());
            // The extra 1.2 s, added to the waits before it, lets the countdown end before a test
            // acts.
            Run("wait 1.2");
        }

        private void Mouse(Vector3 world)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(world);
            // The invariant culture writes coordinates as 960.5, never 960,5, even on a machine
            // set to a comma locale.
            Run(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", screen.x, screen.y));
        }

        private static float Distance(Vector3 a, Vector3 b)
        {
            // Vector3 is a struct, so zeroing y changes only these local copies. The result is
            // ground distance, for example (0, 2, 0) to (3, 0, 4) gives 5.
            a.y = 0f;
            b.y = 0f;
            return Vector3.Distance(a, b);
        }

        /// <summary>Keyboard scheme: walks (left mouse held) toward the point until within the distance; the mouse points
        /// past it, as the player's own body hides the ground just behind him from the camera.</summary>
        private void WalkTo(Func<Vector3> target, float within)
        {
            bool near = false;
            // The left button stays held for the whole walk, since the keyboard scheme walks only
            // while it is down.
            Run("mousebutton 0 down");
            // near is recomputed before each iteration, and the loop stops once it is true or
            // after 300 iterations. At the cap the && short-circuits, leaving near false from its
            // last check.
            for (int frame = 0; frame < 300 && !(near = Distance(Player.transform.position, target()) <= within); frame++)
            {
                Vector3 way = target() - Player.transform.position;
                way.y = 0f;
                // The mouse goes 3 m beyond the target along the flattened player-to-target
                // direction. For a target 10 m east of the player, that puts the mouse 13 m east.
                Mouse(target() + way.normalized * 3f);
            }
            Run("mousebutton 0 up");
            // Fails here when 300 iterations did not bring the player within range, before later
            // steps act from the wrong place.
            Assert.True(near);
        }

        /// <summary>Keyboard scheme: how far the player walks in a second (east, where no pickup lies, then back again).</summary>
        private float Speed()
        {
            Vector3 start = Player.transform.position;
            // The result is the eastward leg alone, measured on the ground after one second held.
            // For this level the tests expect about 10 m.
            Mouse(start + new Vector3(20f, 0f, 0f));
            Run("mousebutton 0 down", "wait 1", "mousebutton 0 up");
            float walked = Distance(start, Player.transform.position);
            // The second, westward second of walking only brings the player back near the start,
            // so repeated calls keep him in the same area.
            Mouse(Player.transform.position + new Vector3(-20f, 0f, 0f));
            Run("mousebutton 0 down", "wait 1", "mousebutton 0 up");
            return walked;
        }

        /// <summary>A point on the ground between the player and the camera: pointing there hides nothing and walks nowhere.</summary>
        private static Vector3 BesidePlayer()
        {
            // The flattened direction toward the camera, scaled to 2 m, gives a ground point close
            // to the player on the camera's side.
            Vector3 toCamera = Camera.main.transform.position - Player.transform.position;
            toCamera.y = 0f;
            return Player.transform.position + toCamera.normalized * 2f;
        }

        /// <summary>Mouse scheme: the player walks toward the mouse while it points more than 5 m away.</summary>
        private void MouseWalkTo(Func<Vector3> target, float within)
        {
            // No button is held, because in the mouse scheme pointing alone walks. The loop stops
            // within range or after 300 iterations.
            for (int frame = 0; frame < 300 && Distance(Player.transform.position, target()) > within; frame++)
            {
                Vector3 way = target() - Player.transform.position;
                way.y = 0f;
                // Aiming 6 m beyond the target keeps the mouse past the 5 m stop distance. With
                // the player 1.5 m short of the target, the mouse is 7.5 m away.
                Mouse(target() + way.normalized * 6f);
            }
            // Parking the mouse next to the player ends the walk before the distance is checked.
            Mouse(BesidePlayer());
            // The accepted range is half a metre wider than the loop's own stop test, so a 1 m
            // request passes up to 1.5 m.
            Assert.InRange(Distance(Player.transform.position, target()), 0f, within + 0.5f);
        }

        private static Pool ThePool
        {
            // FindObjectOfType returns one active Pool, or null when the scene has none.
            get { return UnityEngine.Object.FindObjectOfType<Pool>(); }
        }

        private static Image WhistleTimer
        {
            // The whistle test reads this image's fillAmount as cooldown progress: 1 means ready.
            get { return HudManager.Instance.Hud.ItemIndicator.transform.Find("WhistleTimer").GetComponent<Image>(); }
        }

        /// <summary>The guest nearest to the player among those that have walked into the park (waiting for one).</summary>
        private Guest GuestInThePark(Func<Guest, bool> which)
        {
            // GuestsInThePark asserts the count before returning, so index 0 is always present
            // here.
            return GuestsInThePark(1, which)[0];
        }

        /// <summary>The guests nearest to the player among those that have walked into the park (waiting until there are that many).</summary>
        private List<Guest> GuestsInThePark(int count, Func<Guest, bool> which)
        {
            List<Guest> guests = new List<Guest>();
            // The list is rebuilt once per game second for up to 60 s, until enough guests
            // qualify.
            for (int i = 0; i < 60 && guests.Count < count; i++)
            {
                Run("wait 1");
                // A guest qualifies when it is in the park, past its EnterPark state, and accepted
                // by the caller's filter. Matches are ordered by ground distance to the player,
                // and the nearest count are kept.
                guests = GuestManager.Instance.LivingGuests
                    .Where(g => g.IsInPark && g.StateController.CurrentState.GetState() != GuestStates.EnterPark && which(g))
                    .OrderBy(g => Distance(g.transform.position, Player.transform.position)).Take(count).ToList();
            }
            // Fails when the minute ran out short, for example finding 1 when 2 were asked for.
            Assert.Equal(count, guests.Count);
            return guests;
        }

        /// <summary>Walking or standing about the park: not swimming, lying on a sunbed or sliding.</summary>
        private static bool OnFoot(Guest guest)
        {
            GuestStates state = guest.StateController.CurrentState.GetState();
            // The IsInWater check also excludes a guest in the pool whose state is none of the
            // three listed.
            return !guest.IsInWater && state != GuestStates.Swimming && state != GuestStates.RestingOnChair && state != GuestStates.UsingSlide;
        }

        /// <summary>A guest in the park, set alight (as the sun does after a while).</summary>
        private Guest BurningGuest()
        {
            // Guests already burning are skipped, so the setup itself must show the heat setting
            // the guest alight.
            Guest guest = GuestInThePark(g => OnFoot(g) && !g.IsOnFire);
            // Setting the heat straight to 100 skips waiting for the sun. The 0.2 s of game time
            // lets the guest's own update react before IsOnFire is checked.
            guest.HeatController.HeatLevel = 100f;
            Run("wait 0.2");
            Assert.True(guest.IsOnFire);
            return guest;
        }

        /// <summary>A guest in the park who feels like lying down (as guests passing the sunbeds do now and then), once on its sunbed.</summary>
        private Sunbed LyingGuest(out Guest guest)
        {
            Guest lying = GuestInThePark(OnFoot);
            // The guest's state is replaced directly. The loop below then waits up to 60 s for a
            // sunbed to name this guest as its occupant.
            lying.StateController.OverrideCurrentState(new RestingOnSunbedState(false));
            Sunbed sunbed = null;
            for (int i = 0; i < 60 && sunbed == null; i++)
            {
                Run("wait 1");
                // FirstOrDefault yields null while the guest is still on its way, which keeps the
                // loop polling.
                sunbed = UnityEngine.Object.FindObjectsOfType<Sunbed>().FirstOrDefault(bed => bed.Guest == lying);
            }
            Assert.NotNull(sunbed);
            guest = lying;
            return sunbed;
        }

        /// <summary>Keyboard scheme: chases the guest and holds A while aiming at it, until done.</summary>
        private void SprayAt(Guest guest, Func<bool> done)
        {
            // Each round walks to within 3.5 m of the guest, who may be moving, then holds A, then
            // releases it. Rounds continue until done() holds, or 20 have passed.
            for (int tries = 0; tries < 20 && !done(); tries++)
            {
                WalkTo(() => guest.transform.position, 3.5f);
                Run("key A down");
                // Aiming stops after 20 iterations, or when the guest is 4.5 m away, which is 1 m
                // beyond the walk's range. Either way the next round chases the guest again.
                for (int frame = 0; frame < 20 && !done() && Distance(Player.transform.position, guest.transform.position) < 4.5f; frame++)
                {
                    Mouse(guest.transform.position);
                }
                Run("key A up");
            }
            // Fails when 20 rounds did not make done() true.
            Assert.True(done());
        }

        [Fact]
        public void EachPickupIsPickedUpWithSpaceCarriedSlowerShownInTheHudAndDroppedByThePlayer()
        {
            Play(true);
            // The unladen speed, expected at 9.5 to 11 m per second, is the baseline the carrying
            // checks scale from.
            float speed = Speed();
            Assert.InRange(speed, 9.5f, 11f);

            foreach (string name in new[] { "IceBucket", "SuperSoaker", "Extinguisher", "SunscreenBottle" })
            {
                AbstractPickupable item = Item<AbstractPickupable>(name);
                WalkTo(() => item.transform.position, 1.2f);
                string picked = Run("press Space", "wait 1");
                Assert.Contains("♪ PlayerStartedPickingUpPickup", picked);
                // Picking up must report the item's name and position with a leading minus.
                // Dropping must report them with a plus.
                Assert.Contains("- " + name + " (", picked);
                Assert.Equal(name == "SunscreenBottle" ? "LeftHand" : "RightHand", item.transform.parent.name);
                Assert.Contains("+ Hud/ItemIndicator/Volume: Slider 1 (0..1)", picked);
                // The bottle is exempt from the icon check. Each of the other three must show an
                // icon named after it, for example IceBucketIcon.
                if (name != "SunscreenBottle")
                {
                    Assert.Contains("+ Hud/ItemIndicator/Icon: Image " + name + "Icon", picked);
                }
                // Carrying must cut speed to 75 to 85 percent, so 7.5 to 8.5 m at a 10 m baseline.
                // After dropping, speed must be back within 5 percent.
                Assert.InRange(Speed(), speed * 0.75f, speed * 0.85f);

                string dropped = Run("press Space", "wait 1");
                Assert.Contains("♪ PlayerStartedDroppingPickup", dropped);
                Assert.Contains("♪ PlayerStoppedDroppingPickup", dropped);
                Assert.Contains("- Hud/ItemIndicator/Volume: Slider 1 (0..1)", dropped);
                Assert.Contains("+ " + name + " (", dropped);
                Assert.Null(item.transform.parent);
                // Dropped items land within 1 m of the player on the ground.
                Assert.InRange(Distance(item.transform.position, Player.transform.position), 0f, 1f);
                Assert.InRange(Speed(), speed * 0.95f, speed * 1.05f);
            }
            Assert.DoesNotContain("Exception", Output);
        }

        [Fact]
        public void WithTheMouseEachPickupIsPickedUpAndDroppedWithTheRightButton()
        {
            Play(false);
            foreach (string name in new[] { "IceBucket", "SuperSoaker", "Extinguisher", "SunscreenBottle" })
            {
                AbstractPickupable item = Item<AbstractPickupable>(name);
                // The cursor goes 0.4 m above the item's origin, on the item itself and not on the
                // ground beneath it.
                Mouse(item.transform.position + new Vector3(0f, 0.4f, 0f));
                string picked = Run("mousebutton 1 down", "mousebutton 1 up", "wait 1");
                Assert.Contains("- " + name + " (", picked);
                Assert.True(item.IsPickedUp);
                Assert.Equal(name == "SunscreenBottle" ? "LeftHand" : "RightHand", item.transform.parent.name);
                Assert.Contains("+ Hud/ItemIndicator/Volume: Slider 1 (0..1)", picked);

                // With the mouse next to the player, the second right click must drop the held
                // item.
                Mouse(BesidePlayer());
                string dropped = Run("mousebutton 1 down", "mousebutton 1 up", "wait 1");
                Assert.Contains("♪ PlayerStartedDroppingPickup", dropped);
                Assert.Contains("+ " + name + " (", dropped);
                Assert.Contains("- Hud/ItemIndicator/Volume: Slider 1 (0..1)", dropped);
                Assert.False(item.IsPickedUp);
                Assert.InRange(Distance(item.transform.position, Player.transform.position), 0f, 1f);
            }
            Assert.DoesNotContain("Exception", Output);
        }

        [Fact]
        public void TheIceBucketEmptiedInThePoolCoolsItAndComesBackFullAtItsPlaceAfterBeingDropped()
        {
            Play(false);
            AbstractPickupable bucket = Item<AbstractPickupable>("IceBucket");
            Mouse(bucket.transform.position + new Vector3(0f, 0.4f, 0f));
            Run("mousebutton 1 down", "mousebutton 1 up", "wait 1");
            Assert.Contains("♪ IcebucketPickupSound", Output);

            // The test asserts next that (-8, 0, 8) puts the player in the pool. The soaker tests
            // use the same point for refills.
            MouseWalkTo(() => new Vector3(-8f, 0f, 8f), 1f);
            Assert.True(Player.Interactions.PlayerIsInPool);
            float before = ThePool.Heatlevel;
            // Emptying the bucket in the pool must take the pool's heat down by more than 20. If
            // it does not, the message shows the heat before and after.
            string emptied = Run("mousebutton 0 down", "mousebutton 0 up", "wait 1.5");
            Assert.Contains("♪ IceBucketUseSound", emptied);
            Assert.Contains("+ Hud/ItemIndicator/Volume: Slider 0 (0..1)", emptied);
            Assert.Equal(0f, bucket.GetVolume());
            Assert.True(ThePool.Heatlevel < before - 20f, before + " -> " + ThePool.Heatlevel);

            MouseWalkTo(() => new Vector3(0f, 0f, 0f), 1f);
            Mouse(BesidePlayer());
            Assert.Contains("♪ IceBucketDropSound", Run("mousebutton 1 down", "mousebutton 1 up", "wait 1"));
            // Once dropped, the bucket cannot be picked up. Its return at (-6, 0, 1) must not show
            // in the first 18 s but must within 3 s more. Counting the 1 s wait after the drop,
            // that puts the return between about 19 and 22 s after it.
            Assert.False(bucket.CanBePickedUp);
            Assert.DoesNotContain("+ IceBucket (-6, 0, 1)", Run("wait 18"));
            Assert.Contains("+ IceBucket (-6, 0, 1)", Run("wait 3"));
            Assert.Equal(100f, bucket.GetVolume());
            Assert.True(bucket.CanBePickedUp);
            Assert.DoesNotContain("Exception", Output);
        }

        [Fact]
        public void TheSuperSoakerPutsOutAndCoolsTheGuestsItHitsEmptiesAsItSpraysAndRefillsInThePool()
        {
            Play(true);
            AbstractPickupable soaker = Item<AbstractPickupable>("SuperSoaker");
            WalkTo(() => soaker.transform.position, 1.2f);
            Run("press Space", "wait 1");

            Guest guest = BurningGuest();
            // The first round stops once the fire is out. The second keeps spraying until the heat
            // has fallen another 5, showing the water cools as well as extinguishes.
            SprayAt(guest, () => !guest.IsOnFire);
            Assert.Contains("♪ SuperSoakerUseSound", Output);
            Assert.Contains("♪ GuestGetExtinguished", Output);
            Assert.True(guest.HeatController.HeatLevel < 100f);
            float heat = guest.HeatController.HeatLevel;
            SprayAt(guest, () => guest.HeatController.HeatLevel < heat - 5f);
            Assert.True(soaker.GetVolume() < 100f);

            // A minute of holding A empties whatever was left, and the HUD slider must read 0.
            Run("key A down", "wait 60", "key A up");
            Assert.Equal(0f, soaker.GetVolume());
            Assert.Contains("Hud/ItemIndicator/Volume: Slider 0 (0..1)", Run("show"));

            WalkTo(() => new Vector3(-8f, 0f, 8f), 1f);
            Assert.True(Player.Interactions.PlayerIsInPool);
            // Holding A inside the pool refills instead of spraying; 20 s must bring it from empty
            // to 100.
            string refill = Run("key A down", "wait 20", "key A up");
            Assert.Contains("♪ SuperSoakerReloadSound", refill);
            Assert.Equal(100f, soaker.GetVolume());
            Assert.Contains("Hud/ItemIndicator/Volume: Slider 1 (0..1)", Run("show"));
            Assert.DoesNotContain("Exception", Output);
        }

        [Fact]
        public void TheTankFittedWithSpaceOnTheHeldSoakerSpraysAndRefillsThroughItAndDropsWithIt()
        {
            Play(true);
            AbstractSoakerComponent soaker = Item<AbstractSoakerComponent>("SuperSoaker");
            AbstractSoakerComponent tank = Item<AbstractSoakerComponent>("Tank");
            WalkTo(() => soaker.transform.position, 1.2f);
            Run("press Space", "wait 1");
            WalkTo(() => tank.transform.position, 1.2f);
            // With the soaker held, Space beside the tank fits it. The tank leaves the scene
            // listing and becomes the current pickup, while the soaker stays in the right hand
            // with capacity 250.
            string fitted = Run("press Space", "wait 1");
            Assert.Contains("- Tank (", fitted);
            Assert.Same(tank, Player.Interactions.CurrentPickup);
            Assert.Equal("RightHand", soaker.transform.parent.name);
            Assert.Equal(250f, soaker.MaxVolume);

            Mouse(BesidePlayer());
            Run("key A down", "wait 2");
            // The soaker's first child carries a ParticleSystem, which must be playing while A is
            // held.
            Assert.True(soaker.transform.GetChild(0).GetComponent<ParticleSystem>().isPlaying);
            Run("key A up", "wait 0.5");
            Assert.InRange(soaker.GetVolume(), 1f, 99f);
            // The slider shows volume over 100, not over the fitted 250, so 62 left reads "0.62".
            // The trailing space keeps "0.6" from matching "0.62".
            Assert.Contains("Hud/ItemIndicator/Volume: Slider " + (soaker.GetVolume() / 100f).ToString("0.##", CultureInfo.InvariantCulture) + " ", Run("show"));

            WalkTo(() => new Vector3(-8f, 0f, 8f), 1f);
            Assert.True(Player.Interactions.PlayerIsInPool);
            // Thirty seconds of A in the pool must refill the soaker to the fitted 250.
            Assert.Contains("♪ SuperSoakerReloadSound", Run("key A down", "wait 30", "key A up"));
            Assert.Equal(250f, soaker.GetVolume());

            // A single Space drops both parts. Both reappear in the scene listing, the HUD icon
            // goes back to the towel, capacity returns to 100 and the hands are left empty.
            string dropped = Run("press Space", "wait 1");
            Assert.Contains("+ SuperSoaker (", dropped);
            Assert.Contains("+ Tank (", dropped);
            Assert.Contains("Hud/ItemIndicator/Icon: Image TowelIcon", dropped);
            Assert.False(soaker.IsPickedUp || tank.IsPickedUp);
            Assert.Equal(100f, soaker.MaxVolume);
            Assert.Null(Player.Interactions.CurrentPickup);
            Assert.DoesNotContain("Exception", Output);
        }

        [Fact]
        public void APartPickedUpWithNoSoakerInHandStaysOnTheGround()
        {
            Play(false);
            foreach (string name in new[] { "Tank", "Splash" })
            {
                AbstractSoakerComponent part = Item<AbstractSoakerComponent>(name);
                Mouse(part.transform.position + new Vector3(0f, 0.4f, 0f));
                Run("mousebutton 1 down", "mousebutton 1 up", "wait 1");
                // A right click on the tank or splash with no soaker held leaves the part
                // unparented on the ground and the hands empty.
                Assert.False(part.IsPickedUp);
                Assert.Null(Player.Interactions.CurrentPickup);
                Assert.Null(part.transform.parent);
                Mouse(BesidePlayer());
                Run("mousebutton 0 down", "wait 0.5", "mousebutton 0 up", "mousebutton 1 down", "mousebutton 1 up", "wait 1");
            }
            Assert.DoesNotContain("Exception", Output);
        }

        [Fact]
        public void TheSplashComponentPutOnTheHeldSoakerPassesItsUseOnToTheSoaker()
        {
            Play(false);
            AbstractSoakerComponent soaker = Item<AbstractSoakerComponent>("SuperSoaker");
            AbstractSoakerComponent splash = Item<AbstractSoakerComponent>("Splash");
            Mouse(soaker.transform.position + new Vector3(0f, 0.4f, 0f));
            Run("mousebutton 1 down", "mousebutton 1 up", "wait 1");
            Mouse(splash.transform.position + new Vector3(0f, 0.4f, 0f));
            Run("mousebutton 1 down", "mousebutton 1 up", "wait 1");
            // The splash, not the soaker, becomes the current pickup and goes to the right hand.
            // The left button must still act on the soaker.
            Assert.Same(splash, Player.Interactions.CurrentPickup);
            Assert.Equal("RightHand", splash.transform.parent.name);

            Mouse(BesidePlayer());
            string spraying = Run("mousebutton 0 down", "wait 1");
            Assert.Contains("♪ SuperSoakerUseSound", spraying);
            Assert.True(soaker.IsToggled);
            Assert.True(soaker.transform.GetChild(0).GetComponent<ParticleSystem>().isPlaying);
            // Water drains while spraying, and the splash must report the same volume as the
            // soaker.
            Assert.True(soaker.GetVolume() < 100f);
            Assert.Equal(soaker.GetVolume(), splash.GetVolume());
            Run("mousebutton 0 up", "wait 0.5");
            // Half a second after release, the soaker must be toggled off and its particles
            // stopped.
            Assert.False(soaker.IsToggled);
            Assert.False(soaker.transform.GetChild(0).GetComponent<ParticleSystem>().isPlaying);
            Assert.DoesNotContain("Exception", Output);
        }

        [Fact]
        public void TheExtinguisherPutsOutBurningGuestsEmptiesAndOnceDroppedEmptyIsGoneAfterItsDelay()
        {
            Play(true);
            AbstractPickupable extinguisher = Item<AbstractPickupable>("Extinguisher");
            WalkTo(() => extinguisher.transform.position, 1.2f);
            Run("press Space", "wait 1");
            Assert.Contains("Hud/ItemIndicator/Icon: Image ExtinguisherIcon", Run("show"));

            Guest guest = BurningGuest();
            SprayAt(guest, () => !guest.IsOnFire);
            Assert.Contains("♪ GuestGetExtinguished", Output);

            Run("key A down", "wait 40", "key A up");
            // Forty seconds of A must empty the extinguisher. The range also accepts a value down
            // to 0.1 below zero.
            Assert.InRange(extinguisher.GetVolume(), -0.1f, 0f);
            Assert.Contains("Hud/ItemIndicator/Volume: Slider 0 (0..1)", Run("show"));
            Assert.Contains("+ Extinguisher (", Run("press Space", "wait 1"));
            // Dropped empty, it cannot be picked up. It must still exist 3.5 s later and be gone
            // one second after that, which puts its removal between about 4.5 and 5.5 s after
            // Space.
            Assert.False(extinguisher.CanBePickedUp);
            Assert.DoesNotContain("- Extinguisher (", Run("wait 3.5"));
            Assert.Contains("- Extinguisher (", Run("wait 1"));
            Assert.Null(GameObject.Find("Extinguisher"));
            Assert.DoesNotContain("Exception", Output);
        }

        [Fact]
        public void TheSunscreenBottleUsedAtASunbedPutsSunscreenOnTheGuestLyingThere()
        {
            Play(true);
            Guest guest;
            Sunbed sunbed = LyingGuest(out guest);

            AbstractPickupable bottle = Item<AbstractPickupable>("SunscreenBottle");
            WalkTo(() => bottle.transform.position, 1.2f);
            Run("press Space", "wait 1");
            // From within 1.5 m of the sunbed, after a tenth of a second, the sunbed must be the
            // player's interactable, so A applies to it.
            WalkTo(() => sunbed.transform.position, 1.5f);
            Run("wait 0.1");
            Assert.Same(sunbed, Player.Interactions.Interactable);
            Assert.False(guest.HasSunscreen);

            // Holding A for 0.8 s must be enough to put the sunscreen on.
            string used = Run("key A down", "wait 0.8", "key A up");
            Assert.True(guest.HasSunscreen);
            Assert.Contains("♪ GuestGetsCreamed", used);
            Assert.DoesNotContain("Exception", Output);
        }

        [Fact]
        public void TheTowelSlapsTheGuestInFrontOrMisses()
        {
            Play(true);
            List<Guest> slapped = new List<Guest>();
            // These handlers on the game's event managers record each slapped guest and count each
            // swing, so a miss shows up as a swing with no slap.
            GuestEventManager.Instance.GuestGetSlappedEvent += (guest, player) => slapped.Add(guest);
            int swings = 0;
            PlayerEventManager.Instance.PlayerUsesActionToolEvent += (player, tool) => swings++;
            // A guest stops to look around.
            Guest target = GuestInThePark(OnFoot);
            // Stopping the guest's agent keeps it in place while the player walks up.
            target.Agent.Stop();

            // The towel reaches the guest's body only from within its fire-reach trigger, nearer than the towel's own reach.
            WalkTo(() => target.transform.position, 2.2f);
            // One press must hit exactly this guest and put it in KnockBack. Within the next 0.5 s
            // the guest must be pushed more than 1 m further away.
            string hit = Run("press A", "wait 0.5");
            Assert.Contains("♪ TowelHitSound", hit);
            Assert.Contains("♪ GuestGetHitByTowel", hit);
            Assert.Equal(new[] { target }, slapped);
            Assert.True(target.IsInKnockBack);
            Assert.Equal(GuestStates.KnockBack, target.StateController.CurrentState.GetState());
            float distance = Distance(target.transform.position, Player.transform.position);
            Run("wait 0.5");
            Assert.True(Distance(target.transform.position, Player.transform.position) > distance + 1f);

            Vector3 away = Player.transform.position - target.transform.position;
            away.y = 0f;
            // The mouse goes 4 m behind the player, away from the guest. The 0.5 s wait before the
            // press lets the player face that empty side.
            Mouse(Player.transform.position + away.normalized * 4f);
            string miss = Run("wait 0.5", "press A", "wait 0.5");
            Assert.Contains("♪ TowelMissSound", miss);
            // Two swings in total, but still only the one slap.
            Assert.Equal(2, swings);
            Assert.Single(slapped);
            Assert.DoesNotContain("Exception", Output);
        }

        [Fact]
        public void TheWhistleLuresTheBurningGuestsToFollowThePlayerThenCoolsDown()
        {
            Play(false);
            List<Guest> lured = new List<Guest>();
            GuestEventManager.Instance.GuestGetsLuredEvent += (guest, player) => lured.Add(guest);
            int groups = 0;
            // groups counts multiple-guest lure events and must end at exactly one for one
            // whistle.
            PlayerEventManager.Instance.PlayerLuredMultipleGuestsEvent += (player, guests) => groups++;
            // Two guests walking about well within the whistle's reach (30 m) set alight (as the sun does after a while).
            List<Guest> walking = GuestsInThePark(2, g => OnFoot(g) && Distance(g.transform.position, Player.transform.position) < 18f);
            Guest first = walking[0];
            Guest second = walking[1];
            first.HeatController.HeatLevel = 100f;
            second.HeatController.HeatLevel = 100f;
            Run("wait 0.2");
            Assert.True(first.IsOnFire && second.IsOnFire);
            Assert.Equal(1f, WhistleTimer.fillAmount);

            // Pointing 1 m above the player's position puts the cursor on the player, where a
            // click blows the whistle.
            Mouse(Player.transform.position + Vector3.up);
            string whistled = Run("mousebutton 0 down", "mousebutton 0 up", "wait 1");
            Assert.Contains("♪ Whistle volume 1", whistled);
            // Each guest's two colliders (body and fire-reach trigger) are in the whistle's sphere: it is lured once all the same.
            // A guest they set alight on the way is lured too.
            Assert.Equal(lured.Distinct().Count(), lured.Count);
            // Splitting the output on the lure sound marker gives one more piece than there are
            // markers. So each lured guest must have exactly one lure sound.
            Assert.Equal(lured.Count, whistled.Split("♪ GuestGetsLured").Length - 1);
            Assert.Contains(first, lured);
            Assert.Contains(second, lured);
            Assert.All(lured, guest => Assert.True(guest.IsOnFire));
            Assert.Equal(1, groups);
            Assert.Equal(GuestStates.FollowPlayer, first.StateController.CurrentState.GetState());
            Assert.Equal(GuestStates.FollowPlayer, second.StateController.CurrentState.GetState());
            // The fill rises by about 0.1 a second after a whistle: 0.1 at 1 s, 0.4 at 4 s, and
            // full again by 10.5 s.
            Assert.InRange(WhistleTimer.fillAmount, 0.05f, 0.15f);

            // They walk up to the player (a near one is there already); the whistle is cooling down.
            float[] before = { Distance(first.transform.position, Player.transform.position), Distance(second.transform.position, Player.transform.position) };
            // A click during the cooldown must not blow the whistle.
            Assert.DoesNotContain("♪ Whistle", Run("wait 2", "mousebutton 0 down", "mousebutton 0 up", "wait 1"));
            // Each guest must close in by at least 1 m, unless it is already within 2 m.
            Assert.InRange(Distance(first.transform.position, Player.transform.position), 0f, Math.Max(before[0] - 1f, 2f));
            Assert.InRange(Distance(second.transform.position, Player.transform.position), 0f, Math.Max(before[1] - 1f, 2f));
            Assert.InRange(WhistleTimer.fillAmount, 0.35f, 0.45f);

            Run("wait 6.5");
            Assert.Equal(1f, WhistleTimer.fillAmount);
            Assert.Contains("♪ Whistle volume 1", Run("mousebutton 0 down", "mousebutton 0 up", "wait 1"));
            Assert.DoesNotContain("Exception", Output);
        }
    }
}
