/*
 * Shows crowd satisfaction as a slider with a face marker. When a guest's satisfaction changes,
 * floating indicators spawn above the guest on screen, rise, fly to the face, and only on arrival
 * add their share to a target value. SetSatisfaction clamps that target to 0..1 and restarts a
 * single smoothing coroutine that eases the slider toward it. UpdateMeter then picks the face
 * sprite, fill color and face position from the slider value. Indicators in flight are tracked in
 * a list, so a pause change can apply their shares at once and end their coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Guest.Config;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace PoolPartyPanic.Assets.Scripts.UI.Hud
{
    [RequireComponent(typeof(Slider))]
    public class SatisfactionMeter : MonoBehaviour
    {
        /// <summary>
        /// Pairs a spawned feedback object with the share of satisfaction it adds when it reaches
        /// the face.
        /// </summary>
        private class SatisfactionIndicator
        {
            public float statisfaciton;
            public GameObject indicator;
        }

        private Slider _slider;

        public Image Face;
        public Image SliderFill;
        public Text SliderValue;

        [Header("Popups")] public Sprite PositiveImage;

        public Sprite NegativeImage;
        public Image FirstImageTransform;
        public Image SecondImageTransform;

        /// <summary>
        /// SmoothDamp velocity; it is kept across restarts of SmoothSlider, so a new target
        /// continues the current motion instead of starting from rest.
        /// </summary>
        private float _smoothSpeed;

        [Range(0.0f, 1.0f)]
        private float _targetSatisfaction;

        public RectTransform SadDevider;
        public RectTransform HappyDevider;
        public float SmoothTime = 1.0f;
        public int IndicatorFlowUpHeight = 25;
        public float IndicatorFlowUpSpeed = 0.7f;
        public GameObject HappyFeedback;
        public GameObject SadFeedback;
        public float DisapearDistance = 50.0f;

        public float FaceMaxGrowSize = 1.25f;
        public float FaceGrowScaleSpeed = 0.05f;
        public float FaceReturnScaleSpeed = -0.1f;

        /// <summary>
        /// Handle to the running SmoothSlider, so SetSatisfaction can stop it before starting a
        /// fresh one.
        /// </summary>
        private IEnumerator _sliderCoroutine;
        private List<SatisfactionIndicator> _satisfactionIndicators;

        private SatisfactionConfig _config;

        private void Start()
        {
            _config = SceneManager.Instance.CurrentSceneInfo.GuestConfig.Satisfaction;

            // Any missing face sprite disables the component before it caches the slider or
            // subscribes to events, so neither the handlers nor LateUpdate run.
            if (_config == null ||
                _config.graphics.AverageFace == null ||
                _config.graphics.SadFace == null ||
                _config.graphics.HappyFace == null)
            {
                Log.Warn(Log.Regards.Design, "Failed to set Face variable, check editor settings on {0}!", this);
                enabled = false;
                return;
            }

            _slider = GetComponent<Slider>();
            _targetSatisfaction = _slider.value;
            // Draws the meter once for the slider's starting value, before any change arrives.
            UpdateMeter();

            // react to manager events
            GuestEventManager.Instance.GuestGetsSatisfiedEvent += OnGuestGetsSatisfiedEvent;

            GameManager.Instance.PauseStateChangedEvent += OnPauseStateChangedEvent;
            // position devider
            SadDevider.localPosition =
                new Vector3(
                    Calculator.Map(SceneManager.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.SadFaceRange, 0.0f, 1.0f, 0f,
                        410f), 0, 0);

            // Both dividers use the same 0 to 410 mapping as the face position in UpdateMeter, so
            // they sit where the face switches between sad, average and happy.
            HappyDevider.localPosition = new Vector3(
                Calculator.Map(SceneManager.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.HappyFaceRange, 0.0f, 1.0f,
                    0f, 410f), 0,
                0);

            _satisfactionIndicators = new List<SatisfactionIndicator>();
        }

        /// <summary>
        /// Ignores isPaused: on every pause change, each in-flight indicator's share is applied at
        /// once and its object destroyed. Clearing the list makes the matching
        /// MoveFeedbackIndicator coroutines stop at their next Contains check, so no share is
        /// applied twice. Indicators already in the face pulse are no longer listed and keep
        /// running.
        /// </summary>
        private void OnPauseStateChangedEvent(bool isPaused)
        {
            _satisfactionIndicators.ForEach(indicator =>
            {
                SetSatisfaction(indicator.statisfaciton);
                Destroy(indicator.indicator);
            });
            _satisfactionIndicators.Clear();
        }

        /// <summary>
        /// Unsubscribes only from managers that SingletonIsNull reports as still existing.
        /// </summary>
        private void OnDestroy()
        {
            // cleanup on destroy
            if (!GuestEventManager.SingletonIsNull())
            {
                GuestEventManager.Instance.GuestGetsSatisfiedEvent -= OnGuestGetsSatisfiedEvent;
            }
            if (!GameManager.SingletonIsNull())
            {
                GameManager.Instance.PauseStateChangedEvent -= OnPauseStateChangedEvent;
            }
        }

        private void LateUpdate()
        {
            var targetValue = SceneManager.Instance.CurrentSceneInfo.ScoreConfig.SatisfactionTarget.CurrentValue;

            // Shows the score config's value rounded up, e.g. 72.3 becomes "73%". This value is
            // read on its own and is not taken from the slider.
            SliderValue.text = Mathf.CeilToInt(targetValue) + "%";
        }

        private void OnGuestGetsSatisfiedEvent(Guest.Guest guest, float satisfaction)
        {
            // Changes smaller than 0.001 in either direction spawn nothing and are dropped.
            if (Math.Abs(satisfaction) < 0.001)
                return;
            StartCoroutine(SpawnFeedbackIndicators(guest, satisfaction));
        }

        private IEnumerator SpawnFeedbackIndicators(Guest.Guest guest, float satisfaction)
        {
            var remainingSatisfaction = satisfaction;
            // One indicator per 0.05 of change, rounded up. For example, 0.12 gives ceil(2.4) = 3
            // indicators worth 0.04 each, and -0.12 gives three worth -0.04.
            var indicatorCount = Mathf.CeilToInt(Mathf.Abs(satisfaction / 0.05f));

            for (var i = 0; i < indicatorCount; i++)
            {
                if (guest == null)
                {
                    // If the guest was destroyed, whatever has not yet been handed to an indicator
                    // is applied directly. remainingSatisfaction already excludes the shares of
                    // indicators spawned so far.
                    SetSatisfaction(remainingSatisfaction);
                    break;
                }

                // A point offset beside and above the guest in world space, converted below to
                // viewport space, where the visible screen spans 0 to 1 on each axis.
                var guestInWorldPosition = new Vector3(
                    guest.transform.position.x - 1.0f,
                    guest.transform.position.y + 4.0f,
                    guest.transform.position.z);

                var guestOnScreenPosition = Camera.main.WorldToViewportPoint(guestInWorldPosition);

                // A point off screen ends spawning the same way, applying the rest immediately.
                if (guestOnScreenPosition.x < 0.0f ||
                    guestOnScreenPosition.x > 1.0f ||
                    guestOnScreenPosition.y < 0.0f ||
                    guestOnScreenPosition.y > 1.0f)
                {
                    SetSatisfaction(remainingSatisfaction);
                    break;
                }

                var indicator = Instantiate(satisfaction > 0.0f ? HappyFeedback : SadFeedback);
                indicator.transform.SetParent(transform.parent);

                // Converts viewport 0..1 into coordinates centered on the parent, spanning half
                // the CanvasScaler reference resolution each way. The parent must carry a
                // CanvasScaler.
                var resolution = transform.parent.GetComponent<CanvasScaler>().referenceResolution;
                indicator.GetComponent<RectTransform>().localPosition = new Vector3
                {
                    x = Calculator.Map(guestOnScreenPosition.x, 0.0f, 1.0f, -(resolution.x / 2.0f), resolution.x / 2.0f),
                    y = Calculator.Map(guestOnScreenPosition.y, 0.0f, 1.0f, -(resolution.y / 2.0f), resolution.y / 2.0f),
                    z = 0f
                };

                var satisfactionIndicator = new SatisfactionIndicator
                {
                    indicator = indicator,
                    statisfaciton = satisfaction / indicatorCount
                };
                StartCoroutine(MoveFeedbackIndicator(satisfactionIndicator));

                // reduce remaining satisfaction
                remainingSatisfaction -= satisfaction / indicatorCount;

                // Indicators appear half a second apart.
                yield return new WaitForSeconds(0.5f);
            }
        }

        private IEnumerator MoveFeedbackIndicator(SatisfactionIndicator indicator)
        {
            _satisfactionIndicators.Add(indicator);

            // move indicator up a bit
            var breakCounter = 0.0f;
            // breakCounter is compared before it is incremented, so the indicator rises for
            // IndicatorFlowUpHeight frames. With the defaults that is 25 frames of 0.7 units, 17.5
            // units in all.
            while (breakCounter++ < IndicatorFlowUpHeight)
            {
                var rect = indicator.indicator.GetComponent<RectTransform>();
                rect.localPosition += new Vector3(0, IndicatorFlowUpSpeed, 0);
                yield return new WaitForEndOfFrame();
                // Stops once the pause handler has applied this share and destroyed the object.
                if (!_satisfactionIndicators.Contains(indicator)) yield break;
            }

            // move indicator from guest to meter
            while (Vector3.Distance(indicator.indicator.GetComponent<RectTransform>().position, Face.GetComponent<RectTransform>().position) >
                   DisapearDistance)
            {
                // Each frame covers 10% of the remaining world-space distance to the face, until
                // the indicator is within DisapearDistance.
                indicator.indicator.GetComponent<RectTransform>().position = Vector3.Lerp(
                    indicator.indicator.GetComponent<RectTransform>().position,
                    Face.GetComponent<RectTransform>().position, 0.1f);

                yield return new WaitForEndOfFrame();
                if (!_satisfactionIndicators.Contains(indicator)) yield break;
            }

            // feedback is finished set satisfaction, delete indicator
            _satisfactionIndicators.Remove(indicator);
            Destroy(indicator.indicator);

            // The share is applied only on arrival, so the slider moves as each indicator lands.
            SetSatisfaction(indicator.statisfaciton);

            // make targeter grow to max scale
            while (Math.Abs(Face.GetComponent<RectTransform>().localScale.x - FaceMaxGrowSize) > 0.01f)
            {
                // With the defaults the face grows from 1.0 by 0.05 per frame and reaches 1.25 in
                // five frames.
                Face.GetComponent<RectTransform>().localScale +=
                    new Vector3(FaceGrowScaleSpeed, FaceGrowScaleSpeed, FaceGrowScaleSpeed);
                yield return new WaitForEndOfFrame();
            }

            // return targeter to normal scale
            while (Math.Abs(Face.GetComponent<RectTransform>().localScale.x - 1.0f) > 0.1f)
            {
                // Then it shrinks by 0.1 per frame, 1.25 to 1.15 to 1.05, and stops within 0.1 of
                // 1, after which the scale is set to exactly 1.
                Face.GetComponent<RectTransform>().localScale +=
                    new Vector3(FaceReturnScaleSpeed, FaceReturnScaleSpeed, FaceReturnScaleSpeed);
                yield return new WaitForEndOfFrame();
            }

            // reset targeter scale
            Face.GetComponent<RectTransform>().localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        /// <summary>
        /// Adds a delta to the target and clamps it to 0..1, e.g. 0.9 + 0.2 gives 1.0. Stopping
        /// before starting leaves one smoother running.
        /// </summary>
        private void SetSatisfaction(float satisfaction)
        {
            _targetSatisfaction += satisfaction;
            _targetSatisfaction = _targetSatisfaction > 1.0f ? 1.0f : _targetSatisfaction < 0.0f ? 0.0f : _targetSatisfaction;

            if (_sliderCoroutine != null)
            {
                StopCoroutine(_sliderCoroutine);
            }

            _sliderCoroutine = SmoothSlider();
            StartCoroutine(_sliderCoroutine);
        }

        /// <summary>
        /// Fetches the slider lazily so this works even before Start. It returns the displayed
        /// value, which lags the target while smoothing.
        /// </summary>
        public float GetSatisfaction()
        {
            if (_slider == null)
            {
                _slider = GetComponent<Slider>();
            }

            return _slider.value;
        }

        /// <summary>
        /// Reloads the config on each call. Values strictly below SadFaceRange are sad, strictly
        /// above HappyFaceRange happy, and anything between, boundaries included, average.
        /// </summary>
        private void UpdateMeter()
        {
            _config = SceneManager.Instance.CurrentSceneInfo.GuestConfig.Satisfaction;
            // set face sprite
            Face.sprite = _slider.value < _config.SadFaceRange
                ? _config.graphics.SadFace
                : _slider.value > _config.HappyFaceRange
                    ? _config.graphics.HappyFace
                    : _config.graphics.AverageFace;

            // set color
            SliderFill.color = _slider.value < _config.SadFaceRange
                ? _config.graphics.SadColor
                : _slider.value > _config.HappyFaceRange
                    ? _config.graphics.HappyColor
                    : _config.graphics.AverageColor;

            // set position
            Face.transform.localPosition = new Vector3(Calculator.Map(_slider.value, 0, 1.0f, 0, 410),
                Face.transform.localPosition.y);
        }

        private IEnumerator SmoothSlider()
        {
            // Steps once per frame while the slider differs from the target, redrawing the meter
            // after each step.
            while (_slider.value != _targetSatisfaction)
            {
                _slider.value = Mathf.SmoothDamp(_slider.value, _targetSatisfaction, ref _smoothSpeed, SmoothTime);
                UpdateMeter();
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
