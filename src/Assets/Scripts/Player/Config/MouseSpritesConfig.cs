/*
 * Inspector-editable cursor textures, one per tool or hover target, plus the ground distance
 * beyond which the mouse-only controls walk instead of acting.
 */
using System;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.Config
{
    [Serializable]
    public class MouseSpritesConfig
    {
        public Texture2D WistleSprite;
        public Texture2D TowelSprite;
        public Texture2D WalkSprite;

        [Space (10)] 
        public Texture2D IceSprite;
        public Texture2D ExtinguisherSprite;
        public Texture2D SuperSoakerSprite;

        public Texture2D ParasolSprite;
        public Texture2D SunscreenSprite;
        
        [Space (10)]
        [Range(0f, 15f)] public float ActionToolRadius;
    }
}
