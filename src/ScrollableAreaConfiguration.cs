using UnityEngine;

/// <summary>
/// One named area of a UIRoyaleScroller: the prefab it is made from, the data it shows and the
/// space after it.
/// </summary>
public class ScrollableAreaConfiguration
{
    public string Name;
    public GameObject Prefab;
    public object Data;
    public float Spacing;
}
