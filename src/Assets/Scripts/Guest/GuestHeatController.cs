/*
 * Tracks one guest's heat on a 0–100 scale each time Update runs, and does nothing while the game
 * has ended or is paused. UpdateHeatLevel moves heat by shade, pool or sun, then adds an aura from
 * nearby burning guests and starts satisfaction coroutines at thresholds. UpdateOnFire switches
 * fire state at 100. Update then times the fire from TimeStartOnFire into light smoke, heavy smoke
 * and BurnToCrisp. Coroutines run on the guest MonoBehaviour, and two flags keep each satisfaction
 * coroutine to one running instance.
 */
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Guest.State.States;
using PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Sounds;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest
{
    public class GuestHeatController
    {
        private readonly Guest _guest;
        /// <summary>
        /// True while a ToHotSatisfactor coroutine is waiting, so staying above the threshold does
        /// not start a new one every frame.
        /// </summary>
        private bool _alreadyToHot;
        private bool _alreadyHotterThan;

        public GuestHeatController(Guest guest)
        {
            this._guest = guest;
        }

        public float HeatLevel { get; set; }
        /// <summary>
        /// Only read in this class and never set here, so it must hold the fire start time for the
        /// smoke and burn timing to work.
        /// </summary>
        public float TimeStartOnFire { get; set; }
        public Pool CurrentPool { get; set; }

        public void Update()
        {
            if (MonoSingleton<GameManager>.Instance.GameEnded
                || MonoSingleton<GameManager>.Instance.Paused)
            {
                return;
            }
            UpdateHeatLevel();
            UpdateOnFire();

            // Example: SecondsTillFireKills 10, SmokeStart 0.3, HeavySmokeStart 0.6, fire at t=50.
            // Light smoke plays after t=53, heavy smoke after t=56 and the guest burns after t=60.
            float secondsTillFire = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.TemperatureConfig.SecondsTillFireKills;
            if (_guest.IsOnFire && TimeStartOnFire + secondsTillFire < Time.time)
            {
                _guest.BurnToCrisp();
            }
            else if (_guest.IsOnFire)
            {
                // Heavy smoke is tested first, so once its point has passed the light-smoke branch
                // no longer runs.
                if (TimeStartOnFire + (secondsTillFire * MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.TemperatureConfig.HeavySmokeStart) < Time.time)
                {
                    _guest.SmokeHeavyParticleSystem.Play();
                }
                else if (TimeStartOnFire + (secondsTillFire * MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.TemperatureConfig.SmokeStart) < Time.time)
                {
                    _guest.SmokeLightParticleSystem.Play();
                }
            }
        }

        private void UpdateHeatLevel()
        {
            Config.TemperatureConfig temperatureConfig =
                MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.TemperatureConfig;

            // Only one source applies per frame, in the order shade, then pool, then sun. Shade
            // cools only while heat is below 100.
            if (CheckInShadow() && HeatLevel < 100)
            {
                HeatLevel -= temperatureConfig.HeatDecreaseSpeedShadow*Time.deltaTime;
            }
            else if (_guest.IsInWater && CurrentPool != null)
            {
                // Below the cooling point the guest cools at pool speed. At or above the heating
                // point, heat moves a tenth of the gap toward the pool's heat per call, without
                // deltaTime, and is capped at 99 so the pool alone never ignites. Example: heat
                // 40, pool 80 gives 44. Between the two points heat is unchanged.
                float poolHeatLevel = CurrentPool.Heatlevel;
                if (poolHeatLevel <= CurrentPool.PoolCoolingPoint)
                {
                    HeatLevel -= temperatureConfig.HeatDecreaseSpeedPool*Time.deltaTime;
                }
                else if (poolHeatLevel >= CurrentPool.PoolHeatinPoint)
                {
                    HeatLevel = Mathf.Clamp(HeatLevel + (poolHeatLevel - HeatLevel)/10, 0, 99);
                }
            }
            else if (HeatLevel < 100 && !this._guest.Animator.GetBool("GaatLiggen"))
            {
                // Example: PrecentageSunBlock 30 gives a cutoff of 0.3, so sunscreen scales
                // heating by 0.7. Without sunscreen the factor is 1.
                float sunScreenCutoff = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.PrecentageSunBlock / 100f;
                float sunScreen = _guest.HasSunscreen ? 1f - sunScreenCutoff : 1;
                HeatLevel += temperatureConfig.HeatIncreaseSpeed * sunScreen * Time.deltaTime;
            }

            // The aura is added after this clamp, so heat can exceed 100 for a frame, which
            // UpdateOnFire still treats as on fire.
            HeatLevel = Mathf.Clamp(HeatLevel, 0, 100);

            // The aura only applies with two or more burning guests in range. It scales with their
            // count, for example 3 × speed × deltaTime.
            if (_guest.BurningGuestsInRange > 1)
            {
                HeatLevel +=
                    _guest.BurningGuestsInRange*
                    temperatureConfig.AuraEffectBurningSpeed*
                    Time.deltaTime;
            }

            if (HeatLevel > MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.TemperatureConfig.ToHotTreshhold && !_alreadyToHot)
            {
                _guest.StartCoroutine(ToHotSatisfactor());
            }

            // Starts when heat rises above CooledTreshhold. The coroutine grants the cooled reward
            // only after heat falls back below it.
            if (HeatLevel > MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.TemperatureConfig.CooledTreshhold && !_alreadyHotterThan)
            {
                _guest.StartCoroutine(CooledDownSatisfactor());
            }
        }

        private bool CheckInShadow()
        {
            const float shadowDistance = 100;
            Vector3 sunVector = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.DayConfig.SunLight.transform.forward.normalized;
            Vector3 vectorShadow = sunVector * shadowDistance;

            float counter = 0;

            foreach (Transform g in _guest.RaycastHitTransforms)
            {
                RaycastHit hit;
                Vector3 shadowStart = g.position + vectorShadow*-1;
                if (Physics.Raycast(shadowStart, vectorShadow, out hit, shadowDistance*1.3f))
                {
                    // A hit on a Guest or Interactable layer or a Chair tag counts +1, any other
                    // hit counts −1 and a miss counts 0. Rays start 100 units back against the sun
                    // direction and reach 130.
                    if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Guest")
                        || hit.collider.gameObject.layer == LayerMask.NameToLayer("Interactable")
                        || hit.collider.gameObject.CompareTag("Chair"))
                    {
                        counter++;
                        Debug.DrawRay(shadowStart, vectorShadow, Color.red);
                    }
                    else
                    {
                        counter--;
                        Debug.DrawRay(shadowStart, vectorShadow, Color.blue);
                    }
                }
            }

            // Returns true when the count is below two thirds of the ray points. Example with 3
            // points: two counted hits and one other hit give 1 < 2, so true. Three counted hits
            // give 3 < 2, so false.
            return (counter < _guest.RaycastHitTransforms.Count*0.66666666666f);
        }

        private void UpdateOnFire()
        {
            // This branch sets no flag itself, so it stops repeating only once IsOnFire becomes
            // true.
            if (!_guest.IsOnFire && HeatLevel >= 100)
            {
                _guest.StateController.OverrideCurrentState(new OnfireState());
                MonoSingleton<GuestEventManager>.Instance.FireGuestCaughtFireEvent(_guest);
                _guest.StartCoroutine(OnFireCoroutine());
            }
            else if (_guest.IsOnFire && HeatLevel < 100)
            {
                _guest.IsOnFire = false;
                _guest.StateController.OverrideCurrentState(new OffFireState());
            }
        }

        /// <summary>
        /// At or below zero it subtracts the heat itself, bringing it to exactly 0. Otherwise it
        /// subtracts the value, and a negative result is clamped on the next UpdateHeatLevel. Any
        /// hit ends the fire whatever heat remains.
        /// </summary>
        public void HitByExtinguisher(float heatReduceValue)
        {
            HeatLevel -= HeatLevel <= 0 ? HeatLevel : heatReduceValue;

            if (_guest.IsOnFire)
            {
                MonoSingleton<GuestEventManager>.Instance.FireGuestGetsExtinghuisedEvent(_guest);
                _guest.IsOnFire = false;
                _guest.StateController.OverrideCurrentState(new OffFireState());
            }
        }

        //Co routines

        private IEnumerator OnFireCoroutine()
        {
            // Requires a non-null list with a GuestBurning entry, because a null result is
            // dereferenced on the next line.
            GuestAnimationEventInfo guestAnimationEventInfo =MonoSingleton<AudioManager>.Instance.AudioFiles.GuestAnimationEventInfos.Find(i => i.GuestAnimationEvent == GuestAnimationEvent.GuestBurning);
            AudioClipInfo burningAudioClipInfo = AudioClipSelector.ChooseAudioClipToSelect(guestAnimationEventInfo.EventAudioType, guestAnimationEventInfo.AudioClipInfos, ref guestAnimationEventInfo);
            if (burningAudioClipInfo != null && burningAudioClipInfo.AudioClip != null)
            {
                _guest.AudioSource.volume = MonoSingleton<GameManager>.Instance.SfxVolume*burningAudioClipInfo.VolumeMultiplier;
                _guest.AudioSource.clip = burningAudioClipInfo.AudioClip;
                _guest.AudioSource.loop = true;
                _guest.AudioSource.Play();
            }
            // The check comes before each 2-second wait, so one more OnFire satisfaction event can
            // fire after the guest is extinguished mid-wait.
            while (_guest.IsOnFire)
            {
                yield return new WaitForSeconds(2.0f);
                MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(_guest, MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.OnFire);
            }
            if (burningAudioClipInfo != null && burningAudioClipInfo.AudioClip != null)
            {
                // Only turns looping off, so the burning clip finishes its current play instead of
                // stopping.
                _guest.AudioSource.loop = false;
            }
        }

        private IEnumerator ToHotSatisfactor()
        {
            _alreadyToHot = true;
            // The too-hot penalty is applied once, immediately. The flag then blocks repeats until
            // heat drops below ToHotTreshhold.
            MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(_guest, MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.ToHot);
            yield return new WaitUntil(() => HeatLevel < MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.TemperatureConfig.ToHotTreshhold);
            _alreadyToHot = false;
        }

        private IEnumerator CooledDownSatisfactor()
        {
            _alreadyHotterThan = true;
            yield return new WaitUntil(() => HeatLevel < MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.TemperatureConfig.CooledTreshhold);
            // The reward fires only after heat has first risen above CooledTreshhold and then
            // fallen below it.
            MonoSingleton<GuestEventManager>.Instance.FireGuestGetsSatisfiedEvent(_guest, MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.Satisfaction.GuestCooled);
            _alreadyHotterThan = false;
        }
    }
}
