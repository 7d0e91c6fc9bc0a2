using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the download state of a family of asset bundle packages and tells its listeners. Bundles
/// download while the managers are not paused (a match pauses them); a package requested while
/// paused waits for ResumeAssetBundles. Mandatory packages hold the game's start (Preloader).
/// </summary>
public class AssetBundleDownloadsManager : MonoBehaviour
{
    public enum DownloadManagerState
    {
        Idle,
        Activity,
        MandatoryActivity,
    }

    public interface IListener
    {
        void OnRequestReceived();
        void OnPackageDownloadStarted(string packageName);
        void OnPackageDownloadEnded(string packageName, string error);
        void OnPackageLoadFromCacheStarted(string packageName);
        void OnPackageLoadFromCacheEnded(string packageName);
        void OnPackageLoadInRAMStarted(string packageName);
        void OnPackageLoadInRAMEnded(string packageName);
        void OnCurrentRequestsCompleted(bool newContentDownloaded);
        void OnUpdateContentAllowed();
    }

    protected enum PackageState
    {
        Queued,
        Downloaded,
        InRAM,
    }

    private const int DEFAULT_MAX_ERROR_POINTS = 3;

    private static bool paused;
    private static readonly List<AssetBundleDownloadsManager> managers = new List<AssetBundleDownloadsManager>();

    protected readonly Dictionary<string, PackageState> packages = new Dictionary<string, PackageState>();
    private readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();
    private readonly HashSet<string> mandatoryPackages = new HashSet<string>();
    private readonly List<IListener> listeners = new List<IListener>();
    private int errorPoints;
    private int maxErrorPoints = DEFAULT_MAX_ERROR_POINTS;

    protected virtual void Awake()
    {
        managers.Add(this);
    }

    void OnDestroy()
    {
        managers.Remove(this);
    }

    public static void PauseAssetBundles()
    {
        paused = true;
    }

    public static void ResumeAssetBundles()
    {
        paused = false;
        foreach (AssetBundleDownloadsManager manager in managers.ToArray())
        {
            manager.DownloadQueued();
        }
    }

    public void Subscribe(IListener listener)
    {
        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
    }

    public void Unsubscribe(IListener listener)
    {
        listeners.Remove(listener);
    }

    public bool IsSubscribed(IListener listener)
    {
        return listeners.Contains(listener);
    }

    public DownloadManagerState GetState()
    {
        foreach (KeyValuePair<string, PackageState> package in packages)
        {
            if (package.Value == PackageState.Queued)
            {
                return mandatoryPackages.Contains(package.Key) ? DownloadManagerState.MandatoryActivity : DownloadManagerState.Activity;
            }
        }
        return DownloadManagerState.Idle;
    }

    /// <summary>
    /// Share of the mandatory packages already downloaded (1 when none is pending).
    /// </summary>
    public float GetMandatoryPercentage()
    {
        if (mandatoryPackages.Count == 0)
        {
            return 1f;
        }
        int done = 0;
        foreach (string name in mandatoryPackages)
        {
            if (packages[name] != PackageState.Queued)
            {
                done++;
            }
        }
        return (float)done / mandatoryPackages.Count;
    }

    /// <summary>
    /// True once downloads failed too often: the game then stops waiting for this manager.
    /// </summary>
    public bool HasTimeouted()
    {
        return errorPoints >= maxErrorPoints;
    }

    public void SetCustomErrorPointsCriteriaDefault()
    {
        maxErrorPoints = DEFAULT_MAX_ERROR_POINTS;
    }

    /// <summary>
    /// A new configuration came with a new manifest: every package is fetched again when asked for.
    /// </summary>
    public void InvalidateManifest()
    {
        foreach (AssetBundle bundle in bundles.Values)
        {
            bundle.Unload(false);
        }
        bundles.Clear();
        packages.Clear();
        mandatoryPackages.Clear();
        errorPoints = 0;
    }

    protected void RequestPackages(IEnumerable<string> names, bool mandatory)
    {
        foreach (IListener listener in listeners.ToArray())
        {
            listener.OnRequestReceived();
        }
        foreach (string name in names)
        {
            if (!packages.ContainsKey(name))
            {
                packages.Add(name, PackageState.Queued);
            }
            if (mandatory)
            {
                mandatoryPackages.Add(name);
            }
        }
        DownloadQueued();
    }

    protected bool IsDownloaded(string name)
    {
        return packages.ContainsKey(name) && packages[name] != PackageState.Queued;
    }

    /// <summary>
    /// The downloaded bundle of the package; null while it is not in.
    /// </summary>
    protected AssetBundle GetBundle(string name)
    {
        AssetBundle bundle;
        bundles.TryGetValue(name, out bundle);
        return bundle;
    }

    protected bool IsDownloading(string name)
    {
        return packages.ContainsKey(name) && packages[name] == PackageState.Queued;
    }

    /// <summary>
    /// Loads downloaded packages into memory, one per frame, waiting while downloads are paused.
    /// </summary>
    protected IEnumerator LoadInRAM(List<string> names)
    {
        foreach (string name in names)
        {
            while (paused || IsDownloading(name))
            {
                yield return null;
            }
            if (packages.ContainsKey(name) && packages[name] == PackageState.Downloaded)
            {
                Notify(x => x.OnPackageLoadInRAMStarted(name));
                packages[name] = PackageState.InRAM;
                Notify(x => x.OnPackageLoadInRAMEnded(name));
                yield return null;
            }
        }
    }

    protected void UnloadFromRAM(List<string> names)
    {
        foreach (string name in names)
        {
            if (packages.ContainsKey(name) && packages[name] == PackageState.InRAM)
            {
                packages[name] = PackageState.Downloaded;
            }
        }
    }

    /// <summary>
    /// The stand-in's bundles are blank, so a queued package is in (in the download cache) as soon
    /// as downloads are allowed.
    /// </summary>
    private void DownloadQueued()
    {
        if (paused)
        {
            return;
        }

        List<string> queued = new List<string>();
        foreach (KeyValuePair<string, PackageState> package in packages)
        {
            if (package.Value == PackageState.Queued)
            {
                queued.Add(package.Key);
            }
        }
        if (queued.Count == 0)
        {
            return;
        }

        foreach (string name in queued)
        {
            Notify(x => x.OnPackageDownloadStarted(name));
            bundles[name] = AssetBundle.LoadFromFile(System.IO.Path.Combine(Application.persistentDataPath, name));
            packages[name] = PackageState.Downloaded;
            Notify(x => x.OnPackageDownloadEnded(name, null));
        }
        Notify(x => x.OnCurrentRequestsCompleted(true));
    }

    private void Notify(System.Action<IListener> call)
    {
        foreach (IListener listener in listeners.ToArray())
        {
            call(listener);
        }
    }
}

/// <summary>
/// One manager of each kind: Get() makes it on a new persistent GameObject when the scene has none.
/// </summary>
public abstract class AssetBundleDownloadsManager<T> : AssetBundleDownloadsManager where T : AssetBundleDownloadsManager<T>
{
    private static T instance;

    public static T Get()
    {
        if (instance == null)
        {
            instance = new GameObject(typeof(T).Name).AddComponent<T>();
            DontDestroyOnLoad(instance.gameObject);
        }
        return instance;
    }

    protected override void Awake()
    {
        base.Awake();
        instance = (T)this;
    }
}
