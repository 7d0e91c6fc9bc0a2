using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads the customization packs (balls, clubs, effects) the configuration names. They are
/// mandatory: the game starts once they are in.
/// </summary>
public class CustomizationDownloadsManager : AssetBundleDownloadsManager<CustomizationDownloadsManager>
{
    public void LoadRequest(List<string> customizationAssetBundlePackNames)
    {
        RequestPackages(customizationAssetBundlePackNames, true);
    }

    /// <summary>
    /// The configuration names no pack: nothing is queued, so nothing holds the start.
    /// </summary>
    public void SetNoNewRequests()
    {
        RequestPackages(new List<string>(), false);
    }
}
