/// <summary>
/// Reveal effects types.
/// </summary>
[System.Serializable]
public enum RevealEffectsTypes
{
    /// <summary>
    /// Unity serializes enum fields by index, so append new entries last.
    /// </summary>
    Premium,
    Vip,
    Random
}
