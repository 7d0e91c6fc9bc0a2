// Stand-in for the Mit_VideoAds video ads SDK: no ad network here, so no ad is available and none starts.
using System;
using Mit_VideoAds.Utils;
using UnityEngine;

namespace Mit_VideoAds
{
    public static class VideoAdsManager
    {
        // Test setting: ads are available and play to the end.
        public static bool StandInAdsAvailable;

        public static bool TargetedAdsConsentIsGiven { get; private set; }

        public static bool IsVideoAvailable(string placement)
        {
            return StandInAdsAvailable;
        }

        public static void ShowVideo(string placement, Action<VideoPlayResult> callback)
        {
            VideoPlayResult result = StandInAdsAvailable ? VideoPlayResult.Completed : VideoPlayResult.DidNotStart;
            Debug.Log("VideoAds: show " + placement + " -> " + result);
            callback(result);
        }

        public static void SetTargetedAdsConsent(bool isGiven)
        {
            Debug.Log("VideoAds: targeted ads consent " + isGiven);
            TargetedAdsConsentIsGiven = isGiven;
        }
    }
}
