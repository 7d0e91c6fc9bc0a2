/*
 * Parabolic accuracy multiplier plus a key binding exposed only through IClubStatConfig.
 */
using System;
using UnityEngine;

[Serializable]
public class ClubStatParabolicAccuracyConfig : IClubStatConfig
{
    public float ParabolicCurveMultiplier;
    [SerializeField] private KeyCode keyBinding = KeyCode.Alpha1;
    KeyCode IClubStatConfig.KeyBinding => keyBinding;
}
