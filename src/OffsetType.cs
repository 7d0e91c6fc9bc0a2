using UnityEngine;

/// <summary>
/// Sorting layers offset types
/// </summary>
public enum OffsetType
{
    /// <summary>
    /// Values are explicit offsets; changing one shifts every layer using it.
    /// </summary>
    Background = -5,
    ScrollablePage = 0,
    Page = 5,
    Flyer = 10,
    Panel = 80,
    Shared = 100,
    Popup = 130,
    Fader = 300,
    Debug = 500,
}
