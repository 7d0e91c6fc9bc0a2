// Stand-in for Mit_VideoAds.Utils (video ads SDK): how an ad play ended.
namespace Mit_VideoAds.Utils
{
    public enum VideoPlayResult
    {
        Completed,
        Skipped,
        DidNotStart
    }
}
