/*
 * Renders one level slot on the level-select screen and loads its scene when clicked.
 * OverideValues compares the level's required stars with the player's total. A locked slot shows
 * the requirement and blocks loading. An unlocked slot shows the name, up to three earned-star
 * icons and a satisfaction slider, and stores the scene path that ButtonClicked later loads.
 */
using System;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;
using Calculator = PoolPartyPanic.Assets.Scripts.Utils.Calculator;

namespace PoolPartyPanic.Assets.Scripts.UI.LevelSelect
{
    public class LevelSelectLevel : MonoBehaviour
    {
        public Text LevelNameLabel;
        public Image Background;

        [SerializeField]
        [Header("Swapable Sprites")]
        public Sprite TargetCompleted;
        public Sprite TargetMissing;

        public Sprite AvailableBackround;
        public Sprite RequiredBackround;

        [SerializeField]
        [Space(10)]
        public Targets Goals;

        [Header("Required / Available")]
        public GameObject RequiredObject;
        [Space(10)]
        [Tooltip("This contains the amount of stars that the player needs to earn in order to unlock the level")]
        public GameObject AvailableObject;

        /// <summary>
        /// Set only when the slot is shown unlocked. A locked slot keeps the path from any earlier
        /// level, but the false _unlocked value stops ButtonClicked from loading it.
        /// </summary>
        private string _path;
        private bool _unlocked = true;

        [Serializable]
        public class Targets
        {
            public Image First;
            public Image Second;
            public Image Third;
            public Slider Slider;
            public Text SliderValue;
        }
        public void OverideValues(Level newLevel)
        {
            // The background is shown only when the level has a non-empty name.
            Background.gameObject.SetActive((newLevel.LevelNameText != null && !newLevel.LevelNameText.Equals(string.Empty)));

            //Level is locked
            if (newLevel.TargetsRequired > MonoSingleton<LevelProgressManager>.Instance.GetTotalStarProgression())
            {
                // A level is locked only when its required stars exceed the stars earned; equal
                // counts unlock it, for example 6 required with 6 earned.
                Background.sprite = RequiredBackround;

                RequiredObject.GetComponent<Text>().text = string.Format("x{0}", newLevel.TargetsRequired);
                RequiredObject.SetActive(true);
                AvailableObject.SetActive(false);

                LevelNameLabel.text = "YOU NEED";
                LevelNameLabel.color = Color.white;

                _unlocked = false;
            }
            else
            {
                Background.sprite = AvailableBackround;
                LevelNameLabel.text = newLevel.LevelNameText;
                // The colour components are given on a 0 to 255 scale.
                LevelNameLabel.color = Calculator.ConvertRgbaToColor(247f, 125f, 0f, 255f);

                if (Goals != null && Goals.First != null && Goals.Second != null && Goals.Third != null && Goals.Slider != null &&
                    Goals.SliderValue)
                {
                    // Star icons fill in order: 2 completed lights the first two icons, and the
                    // third lights only at exactly 3.
                    Goals.First.sprite = (newLevel.TargetsCompleted >= 1 ? TargetCompleted : TargetMissing);
                    Goals.Second.sprite = (newLevel.TargetsCompleted >= 2 ? TargetCompleted : TargetMissing);
                    Goals.Third.sprite = (newLevel.TargetsCompleted == 3 ? TargetCompleted : TargetMissing);

                    // Satisfaction is treated as a value from 0 to 100. For example, 42.3 sets the
                    // slider to about 0.423, and the label rounds up to "43%".
                    Goals.Slider.value = Calculator.Map(newLevel.Satisfaction, 0, 100, 0, 1);
                    Goals.SliderValue.text = Mathf.CeilToInt(newLevel.Satisfaction)+"%";
                }
                else
                {
                    Log.Warn(Log.Regards.Design, "Missing Stars object in {0}!", this);
                }

                _path = newLevel.LevelPath;
                _unlocked = true;
                AvailableObject.SetActive(true);
                RequiredObject.SetActive(false);
            }
        }

        public void ButtonClicked()
        {
            // A missing path is logged and the click ignored before the unlock state is checked.
            if (_path == null || _path.Equals(String.Empty))
            {
                Log.Error(Log.Regards.Design, "Path of level is null or empty in {0}", this);
                return;
            }
            if (_unlocked)
            {
                MonoSingleton<SceneManager>.Instance.LoadScene(_path);
                MonoSingleton<AudioManager>.Instance.PlaySoundEffect(AudioManager.SoundEffect.ButtonNext);
            }
        }
    }
}
