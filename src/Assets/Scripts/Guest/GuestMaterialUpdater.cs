/*
 * Tints a guest's first material from the cool colour, through the middle colour, to the warm
 * colour according to its heat level. It also fades the second material's alpha over the sunscreen
 * duration. Start caches the materials, the config and the per-unit colour steps, and Update
 * blends every frame. Without an assigned Guest, Start logs an error and Update does nothing.
 */
using PoolPartyPanic.Assets.Scripts.Guest.Config;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest
{
    public class GuestMaterialUpdater : MonoBehaviour
    {
        public Guest Guest;
        private Material _guestMaterial;
        private Material _guestMaterialSuncream;
        private GuestConfig _config;
        private Color _colorStepToMiddle;
        private Color _colorStepToHot;
        private Color _newColor;

        private void Start()
        {
            if (Guest != null)
            {
                _guestMaterial = gameObject.GetComponent<Renderer>().materials[0];
                _guestMaterialSuncream = gameObject.GetComponent<Renderer>().materials[1];
                _config = MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig;
            } else {
                Log.Error(Log.Regards.Development, "There was no guest assigned to the guestMaterialUpdater");
                return;
            }
            // Each step is the colour change per heat unit for one half of the blend. The middle
            // colour is reached at heat 50 and the warm colour at 100. For example, heat 25 gives
            // the cool colour plus half of (middle − cool).
            _colorStepToMiddle = (_config.TemperatureConfig.MiddleColor - _config.TemperatureConfig.CoolColor) / 50;
            _colorStepToHot = (_config.TemperatureConfig.WarmColor - _config.TemperatureConfig.MiddleColor) / 50;
        }

        private void Update()
        {
            if(Guest == null) {
                return;
            }
            var heatLevel = Guest.HeatController.HeatLevel;
            if (Guest.HeatController.HeatLevel < 50f)
            {
                _newColor = _config.TemperatureConfig.CoolColor + _colorStepToMiddle * heatLevel;
            }
            else
            {
                // Example: heat 75 gives the middle colour plus 25 steps, which is halfway from
                // middle to warm.
                _newColor = _config.TemperatureConfig.MiddleColor + _colorStepToHot * (heatLevel - 50f);
            }

            _guestMaterial.color = _newColor;

            if (Guest.HasSunscreen)
            {
                FadeSunscreen();
            }
        }

        private void FadeSunscreen()
        {
            // Alpha falls linearly from 1 at StartSunscreen to 0 after SecondsSunscreen; 4 s into
            // a 10 s protection gives 0.6.
            float alpha = 1f - (Time.time - Guest.StartSunscreen) / Guest.SecondsSunscreen;
            Color sunscreenColor = _guestMaterialSuncream.color;
            sunscreenColor.a = alpha;
            _guestMaterialSuncream.color = sunscreenColor;
        }
    }
}
