namespace AssetBundles
{
    /// <summary>
    /// Names the platform folder of the asset bundles.
    /// </summary>
    public class Utility
    {
        /// <summary>
        /// This build is the mobile player; its bundles are built for Android.
        /// </summary>
        public static string GetPlatformName()
        {
            return "Android";
        }
    }
}
