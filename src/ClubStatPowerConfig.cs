/*
 * Power amplitude (default 1) and curve, plus a key binding visible only through IClubStatConfig.
 */
using System;
using UnityEngine;

[Serializable]
public class ClubStatPowerConfig : IClubStatConfig
{
    public float Amplitude = 1;
    public AnimationCurve AnimationCurve;
    [SerializeField] private KeyCode keyBinding = KeyCode.Alpha1;
    KeyCode IClubStatConfig.KeyBinding => keyBinding;
}
