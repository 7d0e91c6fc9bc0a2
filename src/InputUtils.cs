using UnityEngine;

/// <summary>
/// Screen measures the input handlers scale gestures by.
/// </summary>
public static class InputUtils
{
    // One over the screen density, so a swipe in pixels becomes inches; 160 dpi when unknown.
    public static float Oodpi { get { return 1f / (Screen.dpi > 0f ? Screen.dpi : 160f); } }

    // Long side over short side, e.g. 1.33 on a 4:3 tablet and 1.78 on a 16:9 phone.
    public static double Ratio { get { return (double)Mathf.Max(Screen.width, Screen.height) / Mathf.Max(1, Mathf.Min(Screen.width, Screen.height)); } }
}
