/*
 * Parabolic guideline multiplier plus a key binding exposed only through IClubStatConfig.
 */
using System;
using UnityEngine;

[Serializable]
public class ClubStatParabolicGuideLineConfig : IClubStatConfig
{
    public float ParabolicCurveMultiplier;
    [SerializeField] private KeyCode keyBinding = KeyCode.Alpha1;
    KeyCode IClubStatConfig.KeyBinding => keyBinding;
}
