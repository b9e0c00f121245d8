/*
 * Inspector-editable player settings for a scene: prefabs, mouse cursor config, movement speed and
 * multipliers, tool wait times, interaction range and camera placement. The mouse-only controls
 * read MaxRangeToInteract and MouseConfig from the current scene's instance.
 */
using System;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.Config
{
    [Serializable]
    public class PlayerConfig
    {
        public bool DrawMouseDebugRays = false;

        public GameObject DefaultActionToolPrefab;
        public GameObject DefaultAlarmToolPrefab;
        
        [Header("Player prefab")]
        public GameObject PlayerPrefab;
        public MouseSpritesConfig MouseConfig;
        public float MovementSpeed = 10;
        [Range(0, 1f)]
        public float InWaterMultiplier = 0.7f;

        public bool Autoconfig = true;
        public bool DrawDebugRays = true;

        [Header("Action tool")]
        public float ActionToolWaitTime = 1f;

        [Header("Alarm tool")]
        public float AlarmToolWaitTime = 10f;

        [Header("Pick-up")]
        [Range(0, 1f)]
        public float SpeedMultiplierWithPickUp = 0.8f;

        [Header("Interactable")]
        public float MaxRangeToInteract = 6f; // Could be replaced with the confines of the interactables collider

        [Header("Player Camera")]
        public Vector2 CameraYzOffset = new Vector2(35f,-45f);
        public float CameraYRotation = -45f;
        [Range(1, 179)]
        public float FieldOfView = 25;
    }
}
