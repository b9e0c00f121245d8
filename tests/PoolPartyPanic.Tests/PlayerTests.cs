/*
 * Drives level 2 through the host's text commands to check the player's walking under both control
 * schemes, the following camera, swimming, parasols, sunbeds and the slide. Directions are given
 * in screen terms, and PointAt turns a world point into a mouse command, so every walk is steered
 * by where the mouse rests. WalkUntilNear advances the game in small steps until a point is
 * reached. GuestOn places a guest on a sunbed by hand so the click tests have someone to serve.
 * Event handlers added during a test collect satisfaction values and use counts for the final
 * assertions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Extinguisher;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using PlayerComponent = PoolPartyPanic.Assets.Scripts.Player.Player;

namespace PoolPartyPanic.Tests
{
    public class PlayerTests : HostTest
    {
        // The camera looks from +x -z (CameraYRotation -45): these are the ground's directions up and right on the screen.
        private static readonly Vector3 ScreenUp = new Vector3(-1f, 0f, 1f).normalized;
        /// <summary>
        /// (1, 0, 1) normalized is about (0.707, 0, 0.707). Its dot product with ScreenUp is (-1 +
        /// 1) / 2 = 0, so the two directions are perpendicular.
        /// </summary>
        private static readonly Vector3 ScreenRight = new Vector3(1f, 0f, 1f).normalized;

        private PlayerComponent Player
        {
            get { return GameManager.Instance.Player; }
        }

        /// <summary>Level 2 through the level select, past its targets panel and the countdown, the mouse resting near the player.</summary>
        private void PlayLevelTwo()
        {
            // The mouse is set to pixel (1000, 600) before Continue. The closing 4 s wait lets the
            // countdown end before a test acts.
            Run("click Play", "wait 4", "click MiddleLevelButton", "wait 2", "mouse 1000 600", "click ContinueButton", "wait 4");
        }

        /// <summary>Puts the mouse over that point of the world.</summary>
        private void PointAt(Vector3 world)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(world);
            // The invariant culture keeps a dot as the decimal point in the command text.
            Run(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", screen.x, screen.y));
        }

        /// <summary>Runs frames until the player is within that distance of the point (on the ground); false when it takes too long.</summary>
        private bool WalkUntilNear(Vector3 point, float distance)
        {
            // At most 100 steps of 0.05 s, so 5 s of game time. The check comes before each wait,
            // so a player already in range returns true without advancing the game.
            for (int i = 0; i < 100; i++)
            {
                Vector3 offset = point - Player.transform.position;
                offset.y = 0f;
                if (offset.magnitude < distance)
                {
                    return true;
                }
                Run("wait 0.05");
            }
            return false;
        }

        /// <summary>The whistle's cooldown (AlarmToolWaitTime) runs from the start of the game's clock too.</summary>
        private void UntilTheWhistleIsReady()
        {
            // With a wait time of 10 and Time.time at 7.2, six half-second waits bring the clock
            // to 10.2 and end the loop.
            while (Time.time <= SceneManager.Instance.CurrentSceneInfo.PlayerConfig.AlarmToolWaitTime)
            {
                Run("wait 0.5");
            }
        }

        private T Nearest<T>(T[] all) where T : Component
        {
            // Array.Sort reorders the caller's array in place by 3D distance to the player,
            // nearest first. An empty array makes all[0] throw.
            Array.Sort(all, (a, b) => Vector3.Distance(a.transform.position, Player.transform.position)
                .CompareTo(Vector3.Distance(b.transform.position, Player.transform.position)));
            return all[0];
        }

        /// <summary>The first guest that comes in, laid on the sunbed (what its lying-down state ends with).</summary>
        private Guest GuestOn(Sunbed sunbed)
        {
            Guest guest = null;
            for (int i = 0; i < 60 && guest == null; i++)
            {
                Run("wait 0.5");
                // Polls every half second for up to 30 s. FindObjectOfType returns one of the
                // guests present, not necessarily the nearest.
                guest = Object.FindObjectOfType<Guest>();
            }
            Assert.NotNull(guest);
            // The guest is placed at the bed's animation start and set as its occupant directly,
            // without going through the guest's own states.
            guest.transform.position = sunbed.GuestStartAnimTransform.position;
            sunbed.IsOccupied = true;
            sunbed.Guest = guest;
            return guest;
        }

        private List<float> SatisfactionOf(Guest guest)
        {
            List<float> changes = new List<float>();
            // The handler stays subscribed for the rest of the test and appends each satisfaction
            // value reported for this guest. The caller reads the list after acting.
            GuestEventManager.Instance.GuestGetsSatisfiedEvent += (g, value) =>
            {
                if (g == guest)
                {
                    changes.Add(value);
                }
            };
            return changes;
        }

        [Fact]
        public void MouseOnlyTurnsTowardTheMouseWalksWhenItIsFarStopsNearAndWhistlesWhenThePlayerIsClicked()
        {
            PlayLevelTwo();
            Animator animator = Player.Animator;
            Vector3 start = Player.transform.position;

            PointAt(start + ScreenRight * 15f);
            Assert.Equal("WalkCursor", Cursor.texture.name);
            Run("wait 0.5");
            Vector3 walked = Player.transform.position - start;
            // Pointing 15 m to the right is far enough to walk. After 0.5 s the player must be 4
            // to 6 m along, about 10 m a second, and facing that way.
            Assert.InRange(Vector3.Dot(walked, ScreenRight), 4f, 6f);
            Assert.InRange(Vector3.Dot(Player.transform.forward, ScreenRight), 0.99f, 1.01f);
            Assert.True(animator.GetBool("isMoving"));
            Assert.Contains("♪ PlayerFootHitStoneGround volume 1", Output);

            // A point 3 m down the screen is close enough to stop, but the player must still turn
            // to face it.
            PointAt(Player.transform.position - ScreenUp * 3f);
            Run("wait 0.1");
            Vector3 stopped = Player.transform.position;
            Run("wait 1");
            Assert.Equal(stopped, Player.transform.position);
            Assert.InRange(Vector3.Dot(Player.transform.forward, -ScreenUp), 0.99f, 1.01f);
            Assert.False(animator.GetBool("isMoving"));
            Assert.Equal("TowelCursor", Cursor.texture.name);

            UntilTheWhistleIsReady();
            // Pointing 1 m above the player's position must put the cursor on the player and
            // switch it to the whistle.
            PointAt(Player.transform.position + Vector3.up);
            Assert.Equal("WhistleCursor", Cursor.texture.name);
            string whistle = Run("mousebutton 0 down", "mousebutton 0 up", "wait 1.5");
            Assert.Contains("♪ Whistle volume 1", whistle);
            Assert.Equal(stopped, Player.transform.position);

            // Over a pickup the hint names the button that picks it up: the right one.
            PointAt(Object.FindObjectOfType<Extinguisher>().transform.position + new Vector3(0f, 0.4f, 0f));
            Assert.Contains("Hud/ActionIndicator/Hint: Text \"Press [Right Mouse] to pickup", Run("show"));
        }

        [Fact]
        public void KeyboardAndMouseWalksWhileTheLeftButtonIsHeldAndUsesEAWAndSpace()
        {
            Run("click Settings", "click ControlSchemeRight", "click Back");
            PlayLevelTwo();
            Vector3 start = Player.transform.position;

            // Away from the player nothing happens until the left button is held.
            PointAt(start + ScreenRight * 15f);
            Run("wait 0.5");
            Assert.Equal(start, Player.transform.position);
            Run("mousebutton 0 down", "wait 0.5", "mousebutton 0 up");
            // Half a second of the held button must move the player 4 to 6 m, the same as the
            // mouse-only scheme. Releasing the button must stop him at once.
            Assert.InRange(Vector3.Dot(Player.transform.position - start, ScreenRight), 4f, 6f);
            Vector3 stopped = Player.transform.position;
            Run("wait 0.5");
            Assert.Equal(stopped, Player.transform.position);

            // A swings the towel, W blows the whistle.
            Assert.Contains("♪ TowelMissSound volume 1", Run("press A", "wait 1"));
            UntilTheWhistleIsReady();
            Assert.Contains("♪ Whistle volume 1", Run("press W", "wait 1.5"));

            // E opens the closed parasol the player stands by.
            Parasol parasol = Nearest(Object.FindObjectsOfType<Parasol>());
            // The player walks, button held, to within 0.5 m of a spot 1.5 m up the screen from
            // the parasol. There the parasol must be his interactable before E is pressed.
            Vector3 by = parasol.transform.position + ScreenUp * 1.5f;
            PointAt(by);
            Run("mousebutton 0 down");
            Assert.True(WalkUntilNear(by, 0.5f));
            Run("mousebutton 0 up", "wait 0.2");
            Assert.Equal(parasol, Player.Interactions.Interactable);
            Assert.Contains("♪ ParasolOpening volume 1", Run("press E", "wait 1"));
            Assert.Equal(Parasol.ParasolState.Open, parasol.CurrentState);

            // Space picks up the extinguisher the player stands at, and drops it again.
            Vector3 extinguisher = Object.FindObjectOfType<Extinguisher>().transform.position;
            PointAt(extinguisher);
            Run("mousebutton 0 down");
            // Within 0.8 m of the extinguisher, Space must reach it.
            Assert.True(WalkUntilNear(extinguisher, 0.8f));
            Run("mousebutton 0 up", "wait 0.2");
            Run("press Space", "wait 1");
            Assert.NotNull(Player.Interactions.CurrentPickup);
            Assert.Equal("Extinguisher", Player.Interactions.CurrentPickup.name);
            Run("press Space", "wait 1");
            Assert.Null(Player.Interactions.CurrentPickup);
        }

        [Fact]
        public void TheCameraFollowsThePlayerAtItsOffsetAndFieldOfView()
        {
            PlayLevelTwo();
            Camera camera = Camera.main;
            PointAt(Player.transform.position + ScreenRight * 15f);
            Run("wait 1");

            Vector3 player = Player.transform.position;
            // Turning (0, 35, -45) by -45 degrees about y gives about (31.8, 35, -31.8). That puts
            // the camera above the player on the +x -z side.
            Vector3 offset = Quaternion.Euler(0f, -45f, 0f) * new Vector3(0f, 35f, -45f);
            Assert.True(Vector3.Distance(player + offset, camera.transform.position) < 0.01f);
            Assert.Equal(25f, camera.fieldOfView);
            Vector3 onScreen = camera.WorldToScreenPoint(player);
            // The player must project to about pixel (960, 540).
            Assert.InRange(onScreen.x, 959f, 961f);
            Assert.InRange(onScreen.y, 539f, 541f);
        }

        [Fact]
        public void WalkingIntoThePoolSwimsSlowerUntilWalkingOutAndThePoolHeatsUpOverTheDay()
        {
            PlayLevelTwo();
            Pool pool = Object.FindObjectOfType<Pool>();
            ParticleSystem steam = pool.GetComponentInChildren<ParticleSystem>();
            Transform thermometer = Object.FindObjectOfType<Thermometer>().transform;
            float heat = pool.Heatlevel;

            PointAt(Player.transform.position + ScreenUp * 15f);
            Vector3 before = Player.transform.position;
            Run("wait 0.3");
            // A 0.3 s walk on land measures the normal pace before heading for the pool.
            float walking = Vector3.Distance(before, Player.transform.position);
            Assert.True(WalkUntilNear(pool.transform.position, 5f));
            Assert.True(Player.PlayerState.IsSwimming);
            Assert.True(Player.Interactions.PlayerIsInPool);
            Assert.True(Player.Animator.GetBool("isSwimming"));
            Assert.Contains("♪ PlayerFallIntoWater volume 1", Output);
            before = Player.transform.position;
            Run("wait 0.3");
            // Swimming must cover 65 to 75 percent of that, for example 2.1 m where walking
            // covered 3 m.
            Assert.InRange(Vector3.Distance(before, Player.transform.position) / walking, 0.65f, 0.75f);

            // Out on the other side.
            for (int i = 0; i < 60 && Player.Interactions.PlayerIsInPool; i++)
            {
                Run("wait 0.1");
            }
            Run("wait 0.5");
            Assert.False(Player.Interactions.PlayerIsInPool);
            Assert.False(Player.PlayerState.IsSwimming);
            Assert.False(Player.Animator.GetBool("isSwimming"));

            // 10 degrees over the 240 s day (HeatIncreaseMultiplier 0.1); the steam starts above 30.
            Assert.True(pool.Heatlevel > heat);
            Assert.False(steam.isPlaying);
            // With the mouse back on its resting pixel, 160 s pass. The pool's heat must end
            // between 30.5 and 32, with the steam playing.
            Run("mouse 1000 600", "wait 160");
            Assert.InRange(pool.Heatlevel, 30.5f, 32f);
            Assert.True(steam.isPlaying);
            // The thermometer's x angle runs linearly from -150 at heat 0 to 10 at heat 100. Heat
            // 31 gives -150 + 160 × 0.31 = -100.4.
            float expected = -150f + (10f + 150f) * pool.Heatlevel / 100f;
            // A quaternion and its negative are the same rotation, so the absolute dot product
            // near 1 accepts either sign.
            Assert.InRange(Math.Abs(Quaternion.Dot(thermometer.localRotation, Quaternion.Euler(expected, 0f, 90f))), 0.99999f, 1.00001f);
        }

        [Fact]
        public void ClickingAClosedParasolOpensItCountsAsAUseAndPleasesTheGuestOnItsSunbed()
        {
            PlayLevelTwo();
            Parasol parasol = Nearest(Object.FindObjectsOfType<Parasol>());
            // Array.Find picks the sunbed whose Parasol is that parasol.
            Sunbed sunbed = Array.Find(Object.FindObjectsOfType<Sunbed>(), s => s.Parasol == parasol);
            Guest guest = GuestOn(sunbed);
            List<float> satisfaction = SatisfactionOf(guest);
            int uses = 0;
            PlayerEventManager.Instance.PlayerUsesInteractableEvent += (p, interactable) =>
            {
                if (interactable == parasol)
                {
                    uses++;
                }
            };

            PointAt(Player.transform.position + (parasol.transform.position - Player.transform.position).normalized * 15f);
            Assert.True(WalkUntilNear(parasol.transform.position, 5f));
            // Two metres above the parasol's origin, the cursor is on the parasol and must show
            // the parasol cursor.
            PointAt(parasol.transform.position + Vector3.up * 2f);
            Assert.Equal("ParasolCursor", Cursor.texture.name);
            Assert.Equal(LayerMask.NameToLayer("Interactable"), parasol.gameObject.layer);
            string opened = Run("mousebutton 0 down", "mousebutton 0 up", "wait 1");

            Assert.Contains("♪ ParasolOpening volume 1", opened);
            Assert.Equal(Parasol.ParasolState.Open, parasol.CurrentState);
            Assert.Equal("ParasolOpen", parasol.GetComponent<MeshFilter>().mesh.name);
            // Opening must move the parasol from the Interactable layer to Default, count one use,
            // and add the configured OpenParaol value to the guest's satisfaction.
            Assert.Equal(LayerMask.NameToLayer("Default"), parasol.gameObject.layer);
            Assert.Equal(1, uses);
            Assert.Contains(SceneManager.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.OpenParaol, satisfaction);
        }

        [Fact]
        public void ClickingASunbedWithAGuestOnItRubsSunscreenOnTheGuest()
        {
            PlayLevelTwo();
            Sunbed sunbed = Nearest(Object.FindObjectsOfType<Sunbed>());
            Guest guest = GuestOn(sunbed);
            List<float> satisfaction = SatisfactionOf(guest);
            int creamed = 0;
            GuestEventManager.Instance.GuestGetsCreamedEvent += g => creamed++;

            PointAt(Player.transform.position + (sunbed.transform.position - Player.transform.position).normalized * 15f);
            Assert.True(WalkUntilNear(sunbed.transform.position, 5f));
            // The far end of the bed, clear of the parasol in front of it.
            PointAt(sunbed.transform.position + new Vector3(-1f, 0.5f, 1.5f));
            Assert.Equal("SunscreenCursor", Cursor.texture.name);
            // Half a second into the rub, the sound has started, a bottle clone is in the right
            // hand and the player's movement is stopped.
            string rub = Run("mousebutton 0 down", "wait 0.5", "mousebutton 0 up");
            Assert.Contains("♪ PlayerStartedApplyingSunscreen volume 1", rub);
            Assert.NotNull(Player.Interactions.RightHand.Find("SunCreamBottle(Clone)"));
            Assert.True(Player.PlayerState.MovementStopped);

            // After 1.5 s more the rub must be complete. The guest has sunscreen, one creamed
            // event fired, and the first HUD target reads 1/3. The bottle clone is gone and
            // movement is back.
            string applied = Run("wait 1.5");
            Assert.Contains("♪ PlayerAppliedSunscreen volume 1", applied);
            Assert.Contains("♪ PlayerStoppedApplyingSunscreen volume 1", applied);
            Assert.True(guest.HasSunscreen);
            Assert.Equal(1, creamed);
            Assert.Contains(SceneManager.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.GetCreamed, satisfaction);
            Assert.Contains("Hud/Targets/Target1/Text: Text \"Sunscreen 1/3\"", Run("show"));
            Assert.False(Player.PlayerState.MovementStopped);
            Assert.Null(Player.Interactions.RightHand.Find("SunCreamBottle(Clone)"));
        }

        [Fact]
        public void WalkingIntoTheSlideCarriesThePlayerAlongItsWaypointsIntoThePool()
        {
            PlayLevelTwo();
            Slide slide = Object.FindObjectOfType<Slide>();
            Renderer body = Player.GetComponentInChildren<SkinnedMeshRenderer>();
            // The last waypoint is where the ride must end, in the pool.
            Vector3 end = slide.SlideTransforms[slide.SlideTransforms.Count - 1].position;

            PointAt(Player.transform.position + (slide.transform.position - Player.transform.position).normalized * 15f);
            // Reaching within 1 m of the slide's origin must start the ride and hide the player's
            // skinned body.
            Assert.True(WalkUntilNear(slide.transform.position, 1f));
            PointAt(Player.transform.position + ScreenRight * 3f);
            Assert.Contains("♪ PlayerStartedUsingSlide volume 1", Output);
            Assert.Contains("♪ PlayerUsesSlide volume 1", Output);
            Assert.True(Player.PlayerState.IsOnSlide);
            Assert.False(body.enabled);

            float highest = 0f;
            // The player's height is sampled every 0.1 s for up to 6 s while on the slide. The
            // peak must lie between 2.5 and 3.2 m.
            for (int i = 0; i < 60 && Player.PlayerState.IsOnSlide; i++)
            {
                Run("wait 0.1");
                highest = Math.Max(highest, Player.transform.position.y);
            }
            Assert.InRange(highest, 2.5f, 3.2f);
            Assert.False(Player.PlayerState.IsOnSlide);
            Assert.False(Player.PlayerState.MovementStopped);
            // The ride must end within 0.5 m of the last waypoint, with the body shown again and
            // the slide target at 1/1.
            Assert.True(Vector3.Distance(end, Player.transform.position) < 0.5f);
            Assert.True(body.enabled);
            Assert.Contains("♪ PlayerLeavingSlide volume 1", Output);
            Assert.True(Player.Interactions.PlayerIsInPool);
            Assert.Contains("Hud/Targets/Target3/Text: Text \"Slide 1/1\"", Run("show"));
        }
    }
}
