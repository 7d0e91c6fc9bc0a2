using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tab section of the customization page: its container, scroller, badge and selection.
/// </summary>
[Serializable]
public class CustomizationSectionsData
{
    public CustomizationTabs tabType;
    public GameObject container;
    public GameObject counterGO;
    public Text tfCount;
    public UIRoyaleScroller royaleScrollerRef;
    public GameObject scrollableAreaPrefab;

    private bool selected;
    private bool initialized;

    public bool IsSelected()
    {
        return selected;
    }

    public void SetSelected(bool value)
    {
        selected = value;
    }

    /// <summary>
    /// The page asks once before configuring the scroller, so the first call answers false and
    /// every later call true.
    /// </summary>
    public bool IsInitialized()
    {
        bool wasInitialized = initialized;
        initialized = true;
        return wasInitialized;
    }
}
