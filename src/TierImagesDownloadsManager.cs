using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads the tier card images (logo and snapshot) of tiers whose images come in a package
/// (TierConfig.PackageName); a card asks for them and shows a spinner until they are in.
/// </summary>
public class TierImagesDownloadsManager : AssetBundleDownloadsManager<TierImagesDownloadsManager>
{
    /// <summary>
    /// The package's logo, or null (download requested) while the package is not in.
    /// </summary>
    public Sprite GetLogoSprite(string packageName)
    {
        return GetSprite(packageName, "logo");
    }

    public Sprite GetSnapSprite(string packageName)
    {
        return GetSprite(packageName, "snap");
    }

    private Sprite GetSprite(string packageName, string spriteName)
    {
        if (!IsDownloaded(packageName))
        {
            RequestPackages(new List<string> { packageName }, false);
        }
        return IsDownloaded(packageName) ? GetBundle(packageName).LoadAsset<Sprite>(spriteName) : null;
    }
}
