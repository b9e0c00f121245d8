using PoolPartyPanic.Assets.Scripts.Guest.State.States.Tutorial;
using PoolPartyPanic.Assets.Scripts.level.samplePositions;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest.Config
{
    /// <summary>
    /// Describes The Guests base config for all states
    /// </summary>
    [System.Serializable]
    public class GuestConfig
    {
        /// <summary>
        /// Unity serializes these nested configs as fields, so renaming one drops its stored
        /// inspector values.
        /// </summary>
        [Header("General")]
        public TemperatureConfig TemperatureConfig;
        public MovementConfig MovementConfig;
        public StateConfig States;
        public SatisfactionConfig Satisfaction;

        [Header("Tutorial")]
        public bool UseTutorialSequence = false;
        /// <summary>
        /// Holds the tutorial states; the UseTutorialSequence flag above it starts false.
        /// </summary>
        public TutorialStates[] TutorialSequence;
    }

    /// <summary>
    /// Describes the movement of the guest
    /// </summary>
    [System.Serializable]
    public class MovementConfig
    {
        public float MinimumActionDistance = 20f;
        public float MaximumActionDistance = 75f;
        public float GuestSpeed = 5f;

        public float BurningGuestSpeedMultiplier = 1.5f;

        public float FactorDivideChance = 0.9f;

        /// <summary>
        /// The sample center for this scene
        /// </summary>
        public SampleCenter SamplePoint;        
    }

    /// <summary>
    /// Describes the properties and the satisfaction, aswell as the graphics
    /// </summary>
    [System.Serializable]
    public class SatisfactionConfig
    {

        /// <summary>
        /// The ui graphics of the satisfaction
        /// </summary>
        [System.Serializable]
        public class SliderGraphics
        {
            /// <summary>
            /// The satisfaction when he is under <see cref="TemperatureConfig.CooledTreshhold"/>
            /// </summary>
            public Color SadColor = Utils.Calculator.ConvertRgbaToColor(251, 65, 56, 255);
            /// <summary>
            /// The satisfaction when he is over 33% and under 66%
            /// </summary>
            public Color AverageColor = Utils.Calculator.ConvertRgbaToColor(255, 245, 53, 255);
            /// <summary>
            /// The satisfaction when he is over <see cref="TemperatureConfig.ToHotTreshhold"/>
            /// </summary>
            public Color HappyColor = Utils.Calculator.ConvertRgbaToColor(88, 244, 57, 255);            
            /// <summary>
            /// The icon that represents the satisfaction bar 
            /// </summary>
            public Sprite SadFace;
            /// <summary>
            /// The icon that represents the satisfaction bar 
            /// </summary>
            [Space]
            public Sprite AverageFace;
            /// <summary>
            /// The icon that represents the satisfaction bar 
            /// </summary>
            [Space]
            public Sprite HappyFace;
            /// <summary>
            /// the line shown at the satisfaction indicator where he goes happy
            /// </summary>
            [Space]
            public Sprite SatisfactionTreshholdGraphic;
        }

        public SliderGraphics graphics;

        /// <summary>
        /// Range only bounds the inspector slider. Code can still assign values outside it.
        /// </summary>
        [Header("Negative")]
        [Range(0f, -0.2f)] public float GetSlapped = -0.01f;
        [Range(0f, -0.2f)] public float ToHot = -0.02f;
        [Range(0f, -0.2f)] public float OnFire = -0.05f;
        [Range(0f, -0.2f)] public float BurnedToDeath = -0.08f;
        [Range(0f, -0.2f)] [Tooltip("subtracted when a all beds are occupied and a guest wants to go on a bed")] public float CantFindBed = -0.01f;

        [Header("Positive")]
        [Range(0f, 0.2f)] public float UsedSlide = 0.05f;
        [Range(0f, 0.2f)] public float GetCreamed = 0.04f;
        [Range(0f, 0.2f)] public float EntersPark = 0.001f;
        [Range(0f, 0.2f)] public float LayDown = 0.01f;
        [Range(0f, 0.2f)] public float Extinghuised = 0.05f;
        [Range(0f, 0.2f)] public float GuestCooled = 0.05f;
        [Range(0f, 0.2f)] [Tooltip("for each chair connected to the parasol")] public float OpenParaol = 0.001f;
        [Range(0f, 0.2f)] [Tooltip("for each guest in the pool wich is cooled down")] public float PoolCooled = 0.001f;

        [Range(0.01f, 0.001f)]
        [Tooltip("This variable should be lower than the lowest Satisfactor")]
        [Header("indicators")] public float IndicatorsPerSatisfactionProcent = 0.005f;

        [Header("Trashholds")]
        [Range(0.1f, 0.9f)] public float SadFaceRange = 0.33f;
        [Range(0.1f, 0.9f)] public float HappyFaceRange = 0.67f;





    }

    /// <summary>
    /// Describes the action and state behavior of a guest
    /// </summary>
    [System.Serializable]
    public class StateConfig
    {
        /// <summary>
        /// These idle and chance fields have no initializer, so a new instance starts them at 0
        /// until the inspector stores values.
        /// </summary>
        [Space(3)] public int MaxTimeIdle;
        public int MinTimeIdle;

        [Space(7)] public float ChanceIdle;
        public float ChanceUseSlide;

        [Space(3)] public float ChanceRestingOnChairWhenWalkingBy;


        [Header("Enter Park")]
        public float SecondsAtGate = 2f;
        public float DistanceFowardAtEnter = 10f;

        [Header("Action Config")]
        public int MaxTimeChair = 15;
        public int MinTimeChair = 10;

        [Space(3)] public int MaxTimeSwim = 20;
        public int MinTimeSwim = 15;

        [Space(3)] public int MaxTimeWander = 10;
        public int MinTimeWander = 75;

        public float ChanceWandering = 10f;
        /// <summary>
        /// The default wandering, swimming and chair chances add up to 100 (10 + 45 + 45).
        /// ChanceClosingParasol is not part of that sum.
        /// </summary>
        public float ChanceSwimming = 45;
        public float ChanceRestingOnChair = 45;
        public float ChanceClosingParasol = 50f;

        [Header("Player Interactions")]
        public float SecondsToFollowPlayer = 7.5f;
        public float KnockBackForce = 10f;
        public float SecondsStunned = 1f;
        public float SecondsSunCream = 30f;
        /// <summary>
        /// The default of 100 sits at the top of the 0 to 100 slider.
        /// </summary>
        [Range(0, 100f)] public float PrecentageSunBlock = 100f;
    }

    /// <summary>
    /// Describes the temperature of a guest
    /// </summary>
    [System.Serializable]
    public class TemperatureConfig
    {
        [Header("Death")]
        public GameObject AshPrefab;
        public float HeatIncreaseSpeed = 0.6f;
        public float HeatDecreaseSpeedPool = 20f;
        public float HeatDecreaseSpeedShadow = 5f;
        public float AuraEffectBurningSpeed = 0.3f;
        public float TransmitFireRange = 2f;
        public float HeatWarningTreshold = 60f;

        [Header("Satisfaction")]
        [Range(.1f, 99.9f)] public float ToHotTreshhold = 80;
        [Range(.1f, 99.9f)] public float CooledTreshhold = 30;

        [Header("Particles")]
        [Range(.1f, .45f)] public float SmokeStart = .33f;
        [Range(.55f, .9f)] public float HeavySmokeStart= .8f;
        public float SecondsTillFireKills = 20f;

        [Header("Material")]
        public Color CoolColor = Utils.Calculator.ConvertRgbaToColor(0, 0, 255, 255);
        public Color MiddleColor = Utils.Calculator.ConvertRgbaToColor(255, 255, 0, 255);
        public Color WarmColor = Utils.Calculator.ConvertRgbaToColor(255, 0, 0, 255);

    }
}
