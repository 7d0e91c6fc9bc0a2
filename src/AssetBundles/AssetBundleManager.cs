using System;

namespace AssetBundles
{
    /// <summary>
    /// Where asset bundles are downloaded from: the base URL (with the platform folder) and an
    /// optional per-manifest redirection.
    /// </summary>
    public class AssetBundleManager
    {
        public static string BaseDownloadingURL { get; set; }

        /// <summary>
        /// Given a manifest and a bundle name, returns the bundle's URL, or null to keep the
        /// default one.
        /// </summary>
        public static Func<string, string, string> overrideDownloadingURL;

        /// <summary>
        /// The bundles of this build's platform live in a folder named after it under the URL.
        /// </summary>
        public static void SetSourceAssetBundleURL(string absolutePath)
        {
            if (!absolutePath.EndsWith("/"))
            {
                absolutePath += "/";
            }
            BaseDownloadingURL = absolutePath + Utility.GetPlatformName() + "/";
        }
    }
}
