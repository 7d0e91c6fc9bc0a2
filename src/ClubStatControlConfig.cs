using System;
using UnityEngine;

[Serializable]
public class ClubStatControlConfig : IClubStatConfig
{
    [SerializeField] private KeyCode keyBinding = KeyCode.Alpha1;
    KeyCode IClubStatConfig.KeyBinding => keyBinding;

    [Range(0, 1)]
    public float PowerThreshold = .79f;//If power charge is lower than this threshold, it is easy to control ball's direction

    /// <summary>
    /// Half-angle and speed bounds come in min/max pairs, so each min should stay at or below its
    /// max.
    /// </summary>
    public float MinHalfAngle = 10;
    public float MaxHalfAngle = 30;
    public float MinSpeed = 4;
    public float MaxSpeed = 8;
}
