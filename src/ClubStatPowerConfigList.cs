/*
 * Declares the power config list asset type and the accuracy config, which is a single Value plus
 * an interface-only key binding.
 */
using System;
using UnityEngine;

public class ClubStatPowerConfigList : ClubStatConfigList<ClubStatPowerConfig>
{
}
[Serializable]
public class ClubStatAccuracyConfig : IClubStatConfig
{
    public float Value;
    [SerializeField] private KeyCode keyBinding = KeyCode.Alpha1;
    KeyCode IClubStatConfig.KeyBinding => keyBinding;
}
