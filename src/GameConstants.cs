/*
 * Holds the gameplay tuning values on a scene object. Awake stores the component in the static
 * Instance, and readers reach the values through Instance.GameConstantsSO, a serializable class
 * whose fields the inspector shows grouped under the Header titles. Instance is null until Awake
 * has run. With more than one GameConstants in a scene, the one whose Awake runs last is kept.
 */
using System;
using UnityEngine;

/// <summary>
/// Scene holder of the gameplay tuning values.
/// </summary>
public class GameConstants : MonoBehaviour
{
    /// <summary>
    /// Tuning values read by the ball physics, the hole magnet, the shot help and the audio.
    /// </summary>
    [Serializable]
    public class GameConstantsSettings
    {
        /// <summary>
        /// Header only adds a title in the inspector and does not change how the fields are stored
        /// or read.
        /// </summary>
        [Header("Ball")]
        public float BallBaseDrag = 1.5f;
        public float GrassDragCoeff = 1f;
        public float IceDragCoeff = 0.3f;
        public float SandDragCoeff = 4f;
        public float HighGrassDragCoeff = 2.5f;
        public float IceBrakerCoeff = 1.5f;
        public float BallAngularDragOnIce = 0.05f;
        public float BallRampSoundSqrMagnetudeThreshold = 2f;
        public float MaxSlopeForRolling = 30f;
        public float SpeedThresholdForInputEnableOnTapInRush = 1.5f;

        [Header("Bounce")]
        public float BounceOnGroundRecognitionThreshold = 1f;
        public float GroundRecognitionAngle = 45f;
        public bool EnableBounceOverride = false;
        public float ImpulseOnBounceThreshold = 0.5f;
        public float VelocityMagnitudeOnFirstBounce = 0.8f;
        public float VelocityMultiplierOnEachBounce = 0.1f;

        [Header("Shot help")]
        public float TooCloseToHelpDistance = 1f;
        public float DegreePerLevel = 1f;
        public float MinimumHelpingAngleTrigger = 0.9f;
        public float ShootAngleOnSand = 15f;

        [Header("Hole magnet")]
        public float BaseMagnetInnerForce = 10f;
        public float RepulsivePower = 2f;
        public float MaximumAllowedAngleInner = 60f;
        public float InnerRadius = 0.3f;
        public float DeltaAltitude = 0.5f;
        public float MagnetInnerRadiusIncrementPerLevel = 0.02f;
        public float MaxMagnetAttractBallSpeed = 6f;
        public float NoEscapeRadius = 0.1f;

        [Header("Flow and audio")]
        public float GoToAirAfterHole_WaitTime = 1f;
        public float OffgameMusicVolume = 0.6f;
    }

    /// <summary>
    /// Set only in Awake. Nothing here clears it, so it keeps pointing at this component after its
    /// object is gone.
    /// </summary>
    public static GameConstants Instance { get; private set; }

    /// <summary>
    /// The defaults written below apply to a newly added component, and values saved with the scene
    /// replace them. Changing a default here leaves existing scenes as they were.
    /// </summary>
    public GameConstantsSettings GameConstantsSO = new GameConstantsSettings();

    private void Awake()
    {
        Instance = this;
    }
}
