/*
 * Drives a level-select screen that shows one LevelSet at a time, filling three LevelSelectLevel
 * slots with progress read from LevelProgressManager. NextSet and PreviousSet change _currentLevel
 * and start MoveLevelsOutsideScreen. That coroutine slides the modal and the 3D model off one
 * side, mirrors them to the other side, refreshes the slot data and the model, and then slides
 * them back to the centre. UpdateModal also hides the Previous or Next arrow when no set exists in
 * that direction, and InitMaxStars fills the star counter once.
 */
using System;
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace PoolPartyPanic.Assets.Scripts.UI.LevelSelect
{
    public class LevelSelect : MonoBehaviour
    {
        [Header("Level Select Modal")]
        public Text LevelTitle;
        public LevelSelectLevel Left;
        public LevelSelectLevel Middle;
        public LevelSelectLevel Right;
        public Button Next;
        public Button Previous;
        public Text TotalStarsText;
        [Space(10)] public GameObject LevelModelObject;

        public RectTransform LevelSelectorModal;
        /// <summary>
        /// Index into Levels of the set on screen; NextSet and PreviousSet keep it between 0 and
        /// Levels.Count - 1.
        /// </summary>
        private int _currentLevel;

        [Space(15)] public List<LevelSet> Levels;
        /// <summary>
        /// Built up once by InitMaxStars; any non-zero value makes later calls to it return early.
        /// </summary>
        private int _totalStars;
        /// <summary>
        /// Used as a per-frame step in the modal's local units rather than as a time; the model
        /// moves one tenth of this step per frame.
        /// </summary>
        public float SlideTime = 1;

        private void Start()
        {
            UpdateModal();
            InitMaxStars();
        }

        private void InitMaxStars()
        {
            if (_totalStars != 0)
                return;

            // The checks read this component's own Left, Middle and Right fields rather than the
            // entry's, so every entry in Levels adds the same amount. For example, 4 sets with all
            // three slot fields assigned give 36.
            Levels.ForEach(level =>
            {
                if (Left != null)
                    _totalStars += 3;
                if (Middle != null)
                    _totalStars += 3;
                if (Right != null)
                    _totalStars += 3;
            });

            // The displayed maximum subtracts 9 from the total, so a total of 36 shows as
            // "earned/27".
            TotalStarsText.text = String.Format("{0}/{1}",
                MonoSingleton<LevelProgressManager>.Instance.GetTotalStarProgression(), _totalStars - 9);
        }

        /// <summary>
        /// Does nothing on the last set. The index changes before the slide starts, so the
        /// coroutine loads the new set when it refreshes mid-slide.
        /// </summary>
        public void NextSet()
        {
            if (_currentLevel >= Levels.Count - 1)
                return;
            _currentLevel++;
            StartCoroutine(MoveLevelsOutsideScreen(true));
            MonoSingleton<AudioManager>.Instance.PlaySoundEffect(AudioManager.SoundEffect.ButtonNext);
        }

        public void PreviousSet()
        {
            if (_currentLevel <= 0)
                return;
            _currentLevel--;
            StartCoroutine(MoveLevelsOutsideScreen(false));
            MonoSingleton<AudioManager>.Instance.PlaySoundEffect(AudioManager.SoundEffect.ButtonPrevious);
        }

        /// <summary>
        /// Copies the stored stars and satisfaction into the serialized Level entries of the
        /// current set before passing them to the slots, so those entries are changed in memory.
        /// Toggling both the Button and its Image hides the arrow as well as disabling it.
        /// </summary>
        private void UpdateModal()
        {
            var newLevels = Levels[_currentLevel];

            LevelTitle.text = newLevels.LevelTitle.ToUpper();

            var leftStatistics =
                MonoSingleton<LevelProgressManager>.Instance.GetLevelStatistics(newLevels.Left.LevelNumber);
            newLevels.Left.TargetsCompleted = leftStatistics.Stars;
            newLevels.Left.Satisfaction = leftStatistics.Satisfaction;

            var middleStatistics =
                MonoSingleton<LevelProgressManager>.Instance.GetLevelStatistics(newLevels.Middle.LevelNumber);
            newLevels.Middle.TargetsCompleted = middleStatistics.Stars;
            newLevels.Middle.Satisfaction = middleStatistics.Satisfaction;

            var rightStatistics =
                MonoSingleton<LevelProgressManager>.Instance.GetLevelStatistics(newLevels.Right.LevelNumber);
            newLevels.Right.TargetsCompleted = rightStatistics.Stars;
            newLevels.Right.Satisfaction = rightStatistics.Satisfaction;

            Left.OverideValues(newLevels.Left);
            Middle.OverideValues(newLevels.Middle);
            Right.OverideValues(newLevels.Right);

            Previous.enabled = _currentLevel != 0;
            Previous.GetComponent<Image>().enabled = _currentLevel != 0;

            Next.enabled = _currentLevel != Levels.Count - 1;
            Next.GetComponent<Image>().enabled = _currentLevel != Levels.Count - 1;
        }

        /// <summary>
        /// Destroys the preview model and instantiates the current set's prefab at the same
        /// position and rotation. LevelModelObject then refers to the new instance, which the
        /// coroutine keeps moving.
        /// </summary>
        private void UpdateModel()
        {
            var position = LevelModelObject.transform.position;
            var rotation = LevelModelObject.transform.rotation;
            Destroy(LevelModelObject);
            LevelModelObject =
                    Instantiate(Levels[_currentLevel].Model, position, rotation);
        }

        public void HomeButtonOnClick()
        {
            MonoSingleton<SceneManager>.Instance.LoadScene("Scenes/Menu");
            MonoSingleton<AudioManager>.Instance.PlaySoundEffect(AudioManager.SoundEffect.ButtonNext);
        }

        /// <summary>
        /// Phase one steps until the modal passes 1.2 screen widths beyond the centre; for example,
        /// with a screen 1000 pixels wide and goLeft, it stops once x drops below -1200. The
        /// modal's x and the model's x are then negated, so both reappear just past +1200. The
        /// content is swapped, and phase two steps back until x crosses 0. Both are then snapped to
        /// exactly 0 to remove any overshoot left by the fixed step.
        /// </summary>
        private System.Collections.IEnumerator MoveLevelsOutsideScreen(bool goLeft)
        {
            while ((goLeft && LevelSelectorModal.localPosition.x >= -(Screen.width * 1.2f)) ||
                   (!goLeft && LevelSelectorModal.localPosition.x <= Screen.width * 1.2f))
            {
                UpdatePosition(goLeft);
                // One step per frame, so the speed of the slide depends on the frame rate.
                yield return new WaitForEndOfFrame();
            }

            LevelSelectorModal.localPosition = new Vector3(-LevelSelectorModal.localPosition.x,
                LevelSelectorModal.localPosition.y);
            LevelModelObject.transform.position = new Vector3(-(LevelModelObject.transform.position.x),
                LevelModelObject.transform.position.y, LevelModelObject.transform.position.z);

            UpdateModal();
            UpdateModel();

            while ((goLeft && LevelSelectorModal.localPosition.x >= 0) ||
                   (!goLeft && LevelSelectorModal.localPosition.x <= 0))
            {
                UpdatePosition(goLeft);
                yield return new WaitForEndOfFrame();
            }
            LevelSelectorModal.localPosition = new Vector3(0, LevelSelectorModal.localPosition.y);
            LevelModelObject.transform.position = new Vector3(0, LevelModelObject.transform.position.y,
                LevelModelObject.transform.position.z);
        }

        private void UpdatePosition(bool goLeft)
        {
            var newPosition = goLeft
                ? LevelSelectorModal.localPosition.x - SlideTime
                : LevelSelectorModal.localPosition.x + SlideTime;

            LevelSelectorModal.localPosition = new Vector3(newPosition, LevelSelectorModal.localPosition.y);

            var newModelPosition = goLeft
                ? LevelModelObject.transform.position.x - (SlideTime / 10)
                : LevelModelObject.transform.position.x + (SlideTime / 10);

            LevelModelObject.transform.position = new Vector3(
                newModelPosition,
                LevelModelObject.transform.position.y,
                LevelModelObject.transform.position.z);
        }

        [Serializable]
        public class LevelSet
        {
            public string LevelTitle;
            public GameObject Model;
            public Level Left;
            public Level Middle;
            public Level Right;
        }
    }
}
