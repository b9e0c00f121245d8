/*
 * Builds the level-select screen in code: a LevelSelect component given its modal, title, three
 * level slots, previous, next and home buttons, a star total, and two level sets of three levels
 * each. Both sets' 3D models are made once, kept in static fields and marked as prefabs, so each
 * later build reuses them. The model shown at first, LevelModelObject, is a fresh tropical model
 * made on every build. Set numbers a set's levels from its first level, and NewLevel derives each
 * level's scene path, which is the key LevelScene registers for that level.
 */
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.UI.LevelSelect;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace PoolPartyPanic.Host
{
    /// <summary>
    /// "Scenes/LevelSelect": the modal with its three level slots, the buttons, the two level sets and their 3D models.
    /// </summary>
    public static class LevelSelectScene
    {
        // The level models are prefab assets: made once, kept over scene loads.
        private static GameObject s_TropicalModel;
        /// <summary>
        /// Null until the first Create, and also treated as null by Unity once destroyed, which
        /// makes Create build it again.
        /// </summary>
        private static GameObject s_DesertModel;

        public static void Register()
        {
            UnityEngine.SceneManagement.SceneManager.RegisterScene("Scenes/LevelSelect", Create);
        }

        private static void Create()
        {
            if (s_TropicalModel == null)
            {
                s_TropicalModel = Model("TropicalModel");
                PlayerLoop.MarkPrefab(s_TropicalModel);
            }
            if (s_DesertModel == null)
            {
                s_DesertModel = Model("DesertModel");
                PlayerLoop.MarkPrefab(s_DesertModel);
            }

            GameObject root = Build.UIObject("LevelSelect", null);
            LevelSelect select = root.AddComponent<LevelSelect>();
            // The cast holds only because UIObject gives its object a RectTransform; the title and
            // the three slots are its children.
            select.LevelSelectorModal = (RectTransform)Build.UIObject("LevelSelectorModal", root.transform).transform;
            select.LevelTitle = Build.Text("LevelTitle", select.LevelSelectorModal, "");

            // One set of sprites shared by all three slots.
            Sprite completed = Build.Sprite("StarCompleted");
            Sprite missing = Build.Sprite("StarMissing");
            Sprite available = Build.Sprite("LevelAvailable");
            Sprite required = Build.Sprite("LevelLocked");
            select.Left = Slot("Left", select.LevelSelectorModal, completed, missing, available, required);
            select.Middle = Slot("Middle", select.LevelSelectorModal, completed, missing, available, required);
            select.Right = Slot("Right", select.LevelSelectorModal, completed, missing, available, required);

            // The buttons call LevelSelect's own methods to change set or go home.
            select.Previous = Build.Button("PreviousButton", root.transform, select.PreviousSet);
            select.Previous.gameObject.AddComponent<Image>();
            select.Next = Build.Button("NextButton", root.transform, select.NextSet);
            select.Next.gameObject.AddComponent<Image>();
            Build.Button("HomeButton", root.transform, select.HomeButtonOnClick);
            select.TotalStarsText = Build.Text("TotalStarsText", root.transform, "");

            // A separate instance from s_TropicalModel, made on every build.
            select.LevelModelObject = Model("TropicalModel");
            select.SlideTime = 100f;
            // Tropical holds levels 1, 2 and 3, needing 0, 0 and 2 stars; Desert holds 4, 5 and 6,
            // needing 4, 6 and 8.
            select.Levels = new List<LevelSelect.LevelSet>
            {
                Set("Tropical", s_TropicalModel, 1, 0, 0, 2),
                Set("Desert", s_DesertModel, 4, 4, 6, 8)
            };

            Build.Add<BackgroundMusic>(Build.Object("BackgroundMusic"), ("Music", AudioManager.BackgroundMusic.LevelSelect));
        }

        /// <summary>A level slot: its button (the background) with the name, the stars and satisfaction, or the stars it needs.</summary>
        private static LevelSelectLevel Slot(string side, Transform parent, Sprite completed, Sprite missing, Sprite available, Sprite required)
        {
            LevelSelectLevel slot = Build.UIObject(side + "Level", parent).AddComponent<LevelSelectLevel>();
            // The slot's background is this button's image, and a click goes to
            // slot.ButtonClicked.
            Button button = Build.Button(side + "LevelButton", slot.transform, slot.ButtonClicked);
            slot.Background = button.gameObject.AddComponent<Image>();
            slot.LevelNameLabel = Build.Text(side + "LevelName", button.transform, "");
            slot.TargetCompleted = completed;
            slot.TargetMissing = missing;
            slot.AvailableBackround = available;
            slot.RequiredBackround = required;

            // Two child groups: AvailableObject holds the stars and satisfaction slider, and
            // RequiredObject is a text for the stars needed.
            slot.AvailableObject = Build.UIObject(side + "Available", button.transform);
            slot.Goals = new LevelSelectLevel.Targets
            {
                First = Build.Image(side + "Star1", slot.AvailableObject.transform),
                Second = Build.Image(side + "Star2", slot.AvailableObject.transform),
                Third = Build.Image(side + "Star3", slot.AvailableObject.transform),
                Slider = Build.Slider(side + "Satisfaction", slot.AvailableObject.transform, 0f, 1f, 0f),
                SliderValue = Build.Text(side + "SatisfactionText", slot.AvailableObject.transform, "")
            };
            slot.RequiredObject = Build.Text(side + "Required", button.transform, "").gameObject;
            return slot;
        }

        /// <summary>
        /// Every model gets a MeshRenderer and a LevelRotator, and no mesh is set here.
        /// </summary>
        private static GameObject Model(string name)
        {
            GameObject model = Build.Object(name);
            model.AddComponent<MeshRenderer>();
            model.AddComponent<LevelRotator>();
            return model;
        }

        /// <summary>
        /// Reads only the first three entries of starsRequired, so a call with fewer throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static LevelSelect.LevelSet Set(string title, GameObject model, int firstLevel, params int[] starsRequired)
        {
            return new LevelSelect.LevelSet
            {
                LevelTitle = title,
                Model = model,
                Left = NewLevel(firstLevel, starsRequired[0]),
                Middle = NewLevel(firstLevel + 1, starsRequired[1]),
                Right = NewLevel(firstLevel + 2, starsRequired[2])
            };
        }

        /// <summary>
        /// The path is built the same way as LevelScene.Register's keys, so level 5 maps to the
        /// scene whose builder calls Create(5).
        /// </summary>
        private static Level NewLevel(int number, int starsRequired)
        {
            return new Level
            {
                LevelNumber = number,
                TargetsRequired = starsRequired,
                LevelNameText = "Level " + number,
                LevelPath = "Scenes/Level/Final_levels/Level_" + number
            };
        }
    }
}
