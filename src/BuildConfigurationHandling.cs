/// <summary>
/// Build settings: server category, configuration URL and version file, asset-bundle location.
/// The host may set any of them before GolfNetworkManager wakes; SetupConfigs fills the rest with
/// the defaults, which point at this machine.
/// </summary>
public static class BuildConfigurationHandling
{
    public class Setting
    {
        string key;
        string value;

        public Setting(string key, string value)
        {
            this.key = key;
            this.value = value;
        }

        public string GetCurrentKey()
        {
            return key;
        }

        public string GetCurrentValue()
        {
            return value;
        }
    }

    // Key = a ServerData.ServerCategory name.
    public static Setting ServerData;
    public static Setting LatestFileNameData;
    public static Setting ConfigurationData;
    public static Setting AssetBundlePathData;
    public static Setting AssetBundlePostfixData;

    public static void SetupConfigs()
    {
        ServerData = ServerData ?? new Setting("Development", "127.0.0.1");
        LatestFileNameData = LatestFileNameData ?? new Setting("latest", "latest.txt");
        ConfigurationData = ConfigurationData ?? new Setting("local", "http://127.0.0.1:7780");
        AssetBundlePathData = AssetBundlePathData ?? new Setting("local", "http://127.0.0.1:7780/bundles");
        AssetBundlePostfixData = AssetBundlePostfixData ?? new Setting("android", "Android");
    }
}
