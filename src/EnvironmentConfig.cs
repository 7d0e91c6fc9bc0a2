using AssetBundles;

/// <summary>
/// An environment scene; with DownloadRule Local its content ships with the game.
/// </summary>
public class EnvironmentConfig
{
    public int ID;
    public string SceneName;
    public BundleDownloadRule DownloadRule;
}
