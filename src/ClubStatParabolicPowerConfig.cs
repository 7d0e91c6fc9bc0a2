/*
 * Parabolic power curve plus a key binding reachable only through IClubStatConfig.
 */
using System;
using UnityEngine;

[Serializable]
public class ClubStatParabolicPowerConfig : IClubStatConfig
{
    public AnimationCurve AnimationCurve;
    [SerializeField] private KeyCode keyBinding = KeyCode.Alpha1;
    KeyCode IClubStatConfig.KeyBinding => keyBinding;
}
