/*
 * Draws a top-down mini map of the level. Each frame it places a player dot and one dot for each
 * living guest whose heat is above the warning threshold, converting world X/Z positions into map
 * coordinates between the LowerBound and UpperBound markers. Guest dots are created as needed and
 * kept in a guest-to-dot dictionary. Each dot switches between a warning sprite and an on-fire
 * sprite, and is destroyed once its guest is gone or has cooled down. Update runs collection,
 * display, cleanup and player placement in that order, so a dot added this frame is also
 * positioned this frame.
 */
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Guest.Config;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace PoolPartyPanic.Assets.Scripts.UI.Hud
{
    public class MiniMap : MonoBehaviour
    {
        /// <summary>
        /// Index of the on-fire sprite in DotSprites. DotWarning keeps the int default 0, so
        /// warning dots use the first sprite and fire dots the second.
        /// </summary>
        private readonly int DotOnFire = 1;

        private readonly int DotWarning;

        public RectTransform MapRect;
        public RectTransform PlayerDot;
        public RectTransform GuestDot;
        public Transform UpperBound;
        public Transform LowerBound;

        /// <summary>
        /// Must hold exactly two sprites, indexed by DotWarning and DotOnFire; IsUsable rejects any
        /// other length.
        /// </summary>
        public Sprite[] DotSprites;

        /// <summary>
        /// World X/Z corners of the level, read once at Start; the world Z value is stored in the Y
        /// component.
        /// </summary>
        private Vector2 _min;
        private Vector2 _max;
        private Vector2 _mapSize;
        private Dictionary<Guest.Guest, RectTransform> _guestDots;
        /// <summary>
        /// Guests whose dots are to be removed. They are gathered while the dictionary is being
        /// enumerated and removed afterwards by CleanUpDots, because a dictionary can't be changed
        /// during enumeration.
        /// </summary>
        private List<Guest.Guest> _dotsBin;

        private bool _canUseMinimap;

        private void Start()
        {
            // Deactivating the object keeps Update from ever running with unset references.
            if (!IsUsable())
            {
                gameObject.SetActive(false);
                return;
            }

            var rect = GetComponent<RectTransform>();
            var rotation = SceneManager.Instance.CurrentSceneInfo.PlayerConfig.CameraYRotation;

            // Rotates the map around its Z axis by the camera's Y rotation from the scene's player
            // config.
            rect.Rotate(new Vector3(0, 0, rotation));
            _min = new Vector2(LowerBound.position.x, LowerBound.position.z);
            _max = new Vector2(UpperBound.position.x, UpperBound.position.z);
            _mapSize = MapRect.sizeDelta;
            _guestDots = new Dictionary<Guest.Guest, RectTransform>();
            _dotsBin = new List<Guest.Guest>();
        }

        /// <summary>
        /// Runs every check instead of stopping at the first, so each missing setting gets its own
        /// warning.
        /// </summary>
        private bool IsUsable()
        {
            _canUseMinimap = true;

            if (DotSprites.Length != 2)
            {
                Log.Warn(Log.Regards.Design, "Sprites are not set in {0}" ,this);
                _canUseMinimap = false;
            }

            if (MapRect == null)
            {
                Log.Warn(Log.Regards.Design, "Background (MapRect) is not set in {0}" ,this);
                _canUseMinimap = false;
            }

            if (PlayerDot == null || GuestDot == null)
            {
                Log.Warn(Log.Regards.Design, "1 ore more prefabs for the dots are not set in {0}" ,this);
                _canUseMinimap = false;
            }

            if (UpperBound == null || LowerBound == null)
            {
                Log.Warn(Log.Regards.Design, "Bounderies of level are not set in {0}" ,this);
                _canUseMinimap = false;
            }

            return _canUseMinimap;
        }

        private void Update()
        {
            CollectGuestDots();
            HandleGuestDotDisplay();
            CleanUpDots();
            UpdatePlayerPosition();
        }

        private void CollectGuestDots()
        {
            var livingGuests = GuestManager.Instance.LivingGuests;

            foreach (var guest in livingGuests)
            {
                // A guest gets a dot only when it is living and above the threshold with no dot
                // yet. A guest that cools down loses its dot and gets a new one if it heats up
                // again.
                if (!_guestDots.ContainsKey(guest) &&
                    IsAboveHeatTreshold(guest))
                {
                    var newDot = Instantiate(GuestDot);
                    newDot.transform.SetParent(MapRect.transform, false);
                    _guestDots.Add(guest, newDot);
                }
            }
        }

        private void HandleGuestDotDisplay()
        {
            foreach (var guestDot in _guestDots)
            {
                var guest = guestDot.Key;
                var dot = guestDot.Value;

                // The null test also catches guests whose Unity object has been destroyed.
                if (guest == null ||
                    !IsAboveHeatTreshold(guest))
                {
                    _dotsBin.Add(guest);
                    continue;
                }

                ShowDot(guest, dot);
            }
        }

        private void ShowDot(Guest.Guest guest, RectTransform dot)
        {
            var spriteName = dot.GetComponent<Image>().sprite.name;

            // Compares sprite names so the Image sprite is reassigned only when the guest's fire
            // state no longer matches the dot.
            if (!spriteName.Equals(DotSprites[DotOnFire].name) &&
                guest.IsOnFire)
            {
                dot.GetComponent<Image>().sprite = DotSprites[DotOnFire];
            }
            else if (!spriteName.Equals(DotSprites[DotWarning].name) &&
                     !guest.IsOnFire)
            {
                dot.GetComponent<Image>().sprite = DotSprites[DotWarning];
            }

            UpdatePosition(guest.transform.position, dot);
        }

        private void UpdatePosition(Vector3 position, RectTransform dot)
        {
            // Maps world X here and world Z below from the range running from _max to _min onto 0
            // to the map size. The pair is then negated before it becomes the dot's local
            // position.
            var x = Calculator.Map(position.x, _max.x, _min.x, 0 , _mapSize.x);
            var y = Calculator.Map(position.z, _max.y, _min.y, 0 , _mapSize.y);

            dot.transform.localPosition = new Vector2(x,y) * -1;
        }

        private void UpdatePlayerPosition()
        {
            // The player dot is only moved while a player exists; otherwise it keeps its last
            // position.
            Player.Player player = GameManager.Instance.Player;
            if (player != null)
            {
                UpdatePosition(player.transform.position, PlayerDot);
            }
        }

        private void CleanUpDots()
        {
            foreach (var guest in _dotsBin)
            {
                var dot = _guestDots[guest].gameObject;
                _guestDots.Remove(guest);
                Destroy(dot);
            }

            _dotsBin.Clear();
        }

        /// <summary>
        /// Falls back to a heat of 60 when the scene has no temperature config.
        /// </summary>
        private float WarningHeatTreshold()
        {
            GuestConfig guestConfig = SceneManager.Instance.CurrentSceneInfo.GuestConfig;

            return guestConfig.TemperatureConfig != null ? guestConfig.TemperatureConfig.HeatWarningTreshold : 60.0f;
        }

        private bool IsAboveHeatTreshold(Guest.Guest guest)
        {
            GuestHeatController heatController = guest.HeatController;

            // Guests without a heat controller never count. The comparison is strict, so a heat
            // exactly at the threshold shows no dot.
            return heatController != null && heatController.HeatLevel > WarningHeatTreshold();
        }
    }
}
