/*
 * Guideline settings: a curve, a length value, and a key binding reachable only through
 * IClubStatConfig.
 */
using System;
using UnityEngine;

[Serializable]
public class ClubStatGuideLineConfig : IClubStatConfig
{
    public AnimationCurve Curve;
    public float MaxLenghtAt = 0.8f;

    [SerializeField] private KeyCode keyBinding = KeyCode.Alpha1;
    KeyCode IClubStatConfig.KeyBinding => keyBinding;
}
