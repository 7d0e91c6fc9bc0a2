using System.Collections.Generic;
using UnityEngine;
using AssetBundles;

/// <summary>
/// Downloads the bots' shot databases of the environments that come in bundles: one package per
/// environment ("&lt;scene&gt;_monkeys").
/// </summary>
public class MonkeyDatabasesDownloadManager : AssetBundleDownloadsManager<MonkeyDatabasesDownloadManager>
{
    public bool HasBundles(int envId, List<int> holesList)
    {
        return EnvAndHolesDownloadsManager.Get().HasBundles(envId, holesList);
    }

    public void StartDownloadAssetBundles(int envId)
    {
        if (HasBundles(envId, null))
        {
            RequestPackages(new List<string> { GetPackage(envId) }, false);
        }
    }

    public bool AreAssetBundlesDownloaded(int envId)
    {
        return !HasBundles(envId, null) || IsDownloaded(GetPackage(envId));
    }

    public bool AreAssetBundlesDownloading(int envId)
    {
        return HasBundles(envId, null) && IsDownloading(GetPackage(envId));
    }

    /// <summary>
    /// A database is usable as soon as it is downloaded.
    /// </summary>
    public bool AreAssetBundlesLoaded(int envId, List<int> holesList)
    {
        return AreAssetBundlesDownloaded(envId);
    }

    private string GetPackage(int envId)
    {
        return ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId).SceneName + "_monkeys";
    }
}
