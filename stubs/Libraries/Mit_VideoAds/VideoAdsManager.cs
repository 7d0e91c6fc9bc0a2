// Stand-in for the Mit_VideoAds video ads SDK: an ad is always ready and plays to its end at once; the ad network tells the game server of each play through its server-to-server callback.
using System;
using System.Net.Http;
using Mit_VideoAds.Utils;
using UnityEngine;

namespace Mit_VideoAds
{
    public static class VideoAdsManager
    {
        // Host setting: the game server's callback address, as set on the ad network's dashboard
        // (none: no callback).
        public static string ServerCallbackUrl;

        static readonly HttpClient callbackClient = new HttpClient();
        static string userId = string.Empty;

        public static bool TargetedAdsConsentIsGiven { get; private set; }

        public static bool IsVideoAvailable(string placement)
        {
            return true;
        }

        // The user id the network hands back in its server callback.
        public static void SetUserId(string id)
        {
            userId = id;
        }

        public static void ShowVideo(string placement, Action<VideoPlayResult> callback)
        {
            Debug.Log("VideoAds: show " + placement + " -> " + VideoPlayResult.Completed);
            if (!string.IsNullOrEmpty(ServerCallbackUrl))
            {
                callbackClient.GetAsync(ServerCallbackUrl + "?user_id=" + Uri.EscapeDataString(userId) + "&placement=" + Uri.EscapeDataString(placement));
            }
            callback(VideoPlayResult.Completed);
        }

        public static void SetTargetedAdsConsent(bool isGiven)
        {
            Debug.Log("VideoAds: targeted ads consent " + isGiven);
            TargetedAdsConsentIsGiven = isGiven;
        }
    }
}
