using System;
using Mit_VideoAds;
using Mit_VideoAds.Utils;
using UnityEngine;

/// <summary>
/// The game's side of video ads: the progressive rewarded video row and the interstitial shown
/// when leaving a match. Purchasers never get interstitials.
/// </summary>
public class GolfVideoAds : Manager<GolfVideoAds>
{
    public static new GolfVideoAds Instance
    {
        get { return Get(); }
    }

    public const string INTERSTITIAL_PLACEMENT = "interstitial";

    /// <summary>
    /// The server's progressive reward row: Data is the current row, PrevData the one whose prize
    /// the last watched video earned.
    /// </summary>
    public class ProgressivePrizeConfig
    {
        public golf.video_progressive_reward_data Data;
        public golf.video_progressive_reward_data PrevData;
        public bool IsResetting;
        public float CooldownEndTime = -1f;

        public void ResetCooldownFromServer(int seconds)
        {
            CooldownEndTime = Time.realtimeSinceStartup + seconds;
        }

        public void OnDataFromSessionStateReceived(golf.video_progressive_reward_data data)
        {
            Data = data;
            IsResetting = false;
            if (data != null)
                ResetCooldownFromServer(data.cooldown);
        }
    }

    public class VideoAdsConfig
    {
        public ProgressivePrizeConfig progressivePrizeConfig = new ProgressivePrizeConfig();
    }

    [SerializeField] private bool interstitialsEnabled = true;
    [SerializeField] private int matchesBetweenInterstitials = 3;

    private VideoAdsConfig config = new VideoAdsConfig();
    private int matchesSinceInterstitial;

    public bool serverCallbackReceived { get; set; }

    /// <summary>
    /// Rewarded videos run while the server keeps a progressive reward row for the player.
    /// </summary>
    public bool VideoAdsAreEnabled
    {
        get { return config.progressivePrizeConfig.Data != null; }
    }

    public bool InterstitialsAreEnalbed
    {
        get { return interstitialsEnabled; }
    }

    public bool JustInterstitialsAreEnabled
    {
        get { return InterstitialsAreEnalbed && !VideoAdsAreEnabled; }
    }

    /// <summary>
    /// Due every matchesBetweenInterstitials matches, never for a purchaser, and only when the ad
    /// network has one ready.
    /// </summary>
    public bool ShouldShowInterstitial
    {
        get
        {
            return InterstitialsAreEnalbed
                && !GolfInApps.Instance.UserIsPurchaser
                && matchesSinceInterstitial >= matchesBetweenInterstitials
                && VideoAdsManager.IsVideoAvailable(INTERSTITIAL_PLACEMENT);
        }
    }

    public golf.video_progressive_reward_data ProgressiveVideoAdsPrevious
    {
        get { return config.progressivePrizeConfig.PrevData; }
    }

    public int ProgressiveVideoAdsProgress
    {
        get { return config.progressivePrizeConfig.Data != null ? config.progressivePrizeConfig.Data.prize_index : 0; }
    }

    public VideoAdsConfig GetVideoAdsConfig()
    {
        return config;
    }

    /// <summary>
    /// The ad network reports watched rewarded videos to the server under the player's user id.
    /// </summary>
    public void OnDataFromSessionStateReceived(golf.video_ads_data videoAdsStatus)
    {
        VideoAdsManager.SetUserId(PlayerData.Instance.Id);
        config.progressivePrizeConfig.OnDataFromSessionStateReceived(videoAdsStatus != null ? videoAdsStatus.video_progressive_reward_data : null);
    }

    public void IncrementNumberOfPlayedMatches()
    {
        matchesSinceInterstitial++;
    }

    public void ShowInterstitialVideo(Action<VideoPlayResult> onInterstitialVideoCallback)
    {
        VideoAdsManager.ShowVideo(INTERSTITIAL_PLACEMENT, onInterstitialVideoCallback);
    }

    /// <summary>
    /// A rewarded video (free coins row). Refused when consent was denied, as the GDPR manager
    /// decides; the prize itself comes from the server (OnVideoAdsResponse).
    /// </summary>
    public void ShowRewardedVideo(string placement, Action<VideoPlayResult> callback)
    {
        if (!VideoAdsAreEnabled || (GolfGDPR.Instance != null && !GolfGDPR.Instance.CanTriggerAd()))
        {
            callback(VideoPlayResult.DidNotStart);
            return;
        }

        serverCallbackReceived = false;
        VideoAdsManager.ShowVideo(placement, callback);
    }

    /// <summary>
    /// Only an interstitial that started restarts the count.
    /// </summary>
    public void OnInterstitialVideoShown(VideoPlayResult result)
    {
        if (result != VideoPlayResult.DidNotStart)
            matchesSinceInterstitial = 0;
    }

    /// <summary>
    /// Without consent the ads still play, but are not personalized.
    /// </summary>
    public void SetTargetedAdsConsentState(bool adConsentIsGiven)
    {
        VideoAdsManager.SetTargetedAdsConsent(adConsentIsGiven);
    }
}
