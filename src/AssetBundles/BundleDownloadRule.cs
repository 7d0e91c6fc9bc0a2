namespace AssetBundles
{
    public enum BundleDownloadRule 
    {
        /// <summary>
        /// Local is the zero default; the external rules differ in when downloading starts.
        /// </summary>
        Local,
        External,                   // you have to download bundle manually
        ExternalAutoDownloadWifi,   // bundle will be downloaded only on Wi-Fi
        ExternalAutoDownloadAlways  // bundle will be downloaded in any case
    }
}
