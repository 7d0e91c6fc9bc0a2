using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AssetBundles;

/// <summary>
/// Downloads the bundles of the environments that are not built in (DownloadRule not Local).
/// </summary>
public class EnvAndHolesDownloadsManager : AssetBundleDownloadsManager<EnvAndHolesDownloadsManager>
{
    /// <summary>
    /// Whether the environment comes in bundles at all; a built-in one needs no download.
    /// </summary>
    public bool HasBundles(int envId, List<int> holesList)
    {
        EnvironmentConfig env = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId);
        return env != null && env.DownloadRule != BundleDownloadRule.Local;
    }

    public void StartDownloadAssetBundles(int envId)
    {
        if (HasBundles(envId, null))
        {
            RequestPackages(GetPackages(envId, null), false);
        }
    }

    public bool AreAssetBundlesDownloaded(int envId)
    {
        return AreAssetBundlesDownloaded(envId, null);
    }

    public bool AreAssetBundlesDownloaded(int envId, List<int> holesList)
    {
        return !HasBundles(envId, holesList) || GetPackages(envId, holesList).TrueForAll(IsDownloaded);
    }

    public bool AreAssetBundlesDownloading(int envId)
    {
        return HasBundles(envId, null) && GetPackages(envId, null).Exists(IsDownloading);
    }

    public float GetAssetBundlesLoadProgress(int envId, List<int> holesList)
    {
        if (!HasBundles(envId, holesList))
        {
            return 1f;
        }
        List<string> names = GetPackages(envId, holesList);
        return (float)names.FindAll(IsDownloaded).Count / names.Count;
    }

    /// <summary>
    /// Progress of the environment and its bots' databases together.
    /// </summary>
    public float GetAssetBundlesLoadProgressWithMonkeys(int envId)
    {
        return GetAssetBundlesLoadProgressWithMonkeys(envId, null);
    }

    public float GetAssetBundlesLoadProgressWithMonkeys(int envId, List<int> holesList)
    {
        float monkeys = MonkeyDatabasesDownloadManager.Get().AreAssetBundlesDownloaded(envId) ? 1f : 0f;
        return (GetAssetBundlesLoadProgress(envId, holesList) + monkeys) * 0.5f;
    }

    /// <summary>
    /// Loads the environment's shared bundles into memory before its scene is loaded.
    /// </summary>
    public IEnumerator LoadSharedAssetBundlesSequentially(int envId)
    {
        return LoadInRAM(GetPackages(envId, null));
    }

    public void UnloadSharedBundles(int envId)
    {
        UnloadFromRAM(GetPackages(envId, null));
    }

    /// <summary>
    /// An environment comes in one package, named after its scene, that holds its holes too.
    /// </summary>
    private List<string> GetPackages(int envId, List<int> holesList)
    {
        return new List<string> { ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId).SceneName };
    }
}
