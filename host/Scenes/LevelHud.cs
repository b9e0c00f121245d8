/*
 * Completes a Hud canvas that already carries a HudCanvas component and, among its children, a
 * SatisfactionMeter. It gives the meter its feedback icons and adds an item indicator, a minimap
 * and a key-hint text, each wired field by field through Host.Build. LevelScene.Create calls it
 * right after CreateHud, which adds both components this code looks up. The two feedback icons and
 * the minimap's guest dot are built once, kept in static fields and marked as prefabs, so every
 * later level build hands the same objects to its new components.
 */
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
using PoolPartyPanic.Assets.Scripts.UI.Hud;
using UnityEngine;
using UnityEngine.UI;
using HudCanvas = PoolPartyPanic.Assets.Scripts.UI.Hud.Hud;

namespace PoolPartyPanic.Host
{
    /// <summary>
    /// The Hud canvas parts the level builder leaves out: the satisfaction meter's feedback icons, the held item,
    /// the minimap and the key hints (ActionIndicator).
    /// </summary>
    public static class LevelHud
    {
        /// <summary>
        /// Null until the first Build; after that, each level's meter and minimap share these
        /// objects.
        /// </summary>
        private static GameObject _happyFeedback;
        private static GameObject _sadFeedback;
        private static GameObject _guestDot;

        public static void Build(GameObject hud)
        {
            // Found among the hud's children rather than created here, so Build fails with a null
            // reference if CreateHud has not run first.
            SatisfactionMeter meter = hud.GetComponentInChildren<SatisfactionMeter>();
            meter.HappyFeedback = Prefab(ref _happyFeedback, "HappyFeedback", "HappyFeedback");
            meter.SadFeedback = Prefab(ref _sadFeedback, "SadFeedback", "SadFeedback");

            Transform item = Host.Build.UIObject("ItemIndicator", hud.transform).transform;
            hud.GetComponent<HudCanvas>().ItemIndicator = Host.Build.Add<ItemIndicator>(item.gameObject,
                ("_icon", Host.Build.Image("Icon", item)),
                ("_volumeSlider", Host.Build.Slider("Volume", item, 0f, 1f, 1f)),
                ("_alarmTimer", Host.Build.Image("WhistleTimer", item, Host.Build.Sprite("WhistleIcon"))),
                ("ActionToolIcon", Host.Build.Sprite("TowelIcon")),
                ("Pickupables", new List<Indicator>
                {
                    new Indicator { Type = AbstractPickupable.PickupableType.IceBucket, Icon = Host.Build.Sprite("IceBucketIcon") },
                    new Indicator { Type = AbstractPickupable.PickupableType.SuperSoaker, Icon = Host.Build.Sprite("SuperSoakerIcon") },
                    new Indicator { Type = AbstractPickupable.PickupableType.FireExtinghuiser, Icon = Host.Build.Sprite("ExtinguisherIcon") },
                    new Indicator { Type = AbstractPickupable.PickupableType.Sunscreen, Icon = Host.Build.Sprite("SunscreenIcon") }
                }));

            // The map covers the park and the path to the gate (x -30..30, z -60..30).
            GameObject bounds = Host.Build.Object("MiniMapBounds");
            // The corners are (-30, -60) and (30, 30), a 60 by 90 area; the 200 by 300 map below
            // keeps the same 2:3 ratio.
            Transform lower = Host.Build.Object("Lower", bounds.transform).transform;
            lower.position = new Vector3(-30f, 0f, -60f);
            Transform upper = Host.Build.Object("Upper", bounds.transform).transform;
            upper.position = new Vector3(30f, 0f, 30f);
            Transform miniMap = Host.Build.UIObject("MiniMap", hud.transform).transform;
            RectTransform map = (RectTransform)Host.Build.Image("Map", miniMap).transform;
            map.sizeDelta = new Vector2(200f, 300f);
            Host.Build.Add<MiniMap>(miniMap.gameObject,
                ("MapRect", map),
                ("PlayerDot", (RectTransform)Host.Build.Image("PlayerDot", map, Host.Build.Sprite("DotPlayer")).transform),
                ("GuestDot", (RectTransform)Prefab(ref _guestDot, "GuestDot", "DotWarning").transform),
                ("UpperBound", upper),
                ("LowerBound", lower),
                ("DotSprites", new[] { Host.Build.Sprite("DotWarning"), Host.Build.Sprite("DotOnFire") }));

            // ActionIndicator is internal to the game and needs its own Canvas.
            GameObject hints = Host.Build.UIObject("ActionIndicator", hud.transform);
            // The type is fetched by its full name from the game's assembly with throwOnError set,
            // so a missing type throws here rather than passing null to AddComponent.
            Component indicator = hints.AddComponent(typeof(HudCanvas).Assembly.GetType("PoolPartyPanic.Assets.Scripts.UI.ActionIndicator", true));
            Host.Build.Set(indicator, "_textField", Host.Build.Text("Hint", hints.transform, ""));
        }

        // A UI image asset: a feedback icon that flies from a guest to the meter's face, or a guest's dot on the minimap.
        private static GameObject Prefab(ref GameObject prefab, string name, string sprite)
        {
            // Unity's overloaded null check is also true for a destroyed object, so a prefab
            // destroyed since the last build is made again.
            if (prefab == null)
            {
                prefab = Host.Build.UIObject(name, null);
                PlayerLoop.MarkPrefab(prefab);
                prefab.AddComponent<Image>().sprite = Host.Build.Sprite(sprite);
            }
            return prefab;
        }
    }
}
