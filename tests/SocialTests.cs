using System;
using System.Collections.Generic;
using System.Reflection;
using Mit_VideoAds;
using Mit_VideoAds.Utils;
using UnityEngine;
using Xunit;

// Friends, chat and the ads/GDPR wrappers, through the game's own managers and popups.
[Collection("Engine")]
public class SocialTests : IDisposable
{
    public SocialTests()
    {
        EngineLoop.Reset();
        UIManager.InputsEnabled = true;
    }

    public void Dispose()
    {
        VideoAdsManager.StandInAdsAvailable = false;
        EngineLoop.Reset();
    }

    // The toasts and the GDPR wrapper report to analytics, which posts through Goliath.
    static void AddAnalytics()
    {
        GameObject analytics = new GameObject("Analytics");
        analytics.AddComponent<GolfGoliath>();
        analytics.AddComponent<GolfAnalytics>();
    }

    static golf.room_chat_message RoomChat(string userId, int messageId)
    {
        return new golf.room_chat_message { user_id = userId, message_type = messageId, message_category = (int)ChatManager.ChatCategories.chat_room };
    }

    [Fact]
    public void RoomChatWithAnUndefinedIdIsDropped()
    {
        ChatManager chat = new GameObject("ChatManager").AddComponent<ChatManager>();
        List<ChatManager.ChatMessageInfo> shown = new List<ChatManager.ChatMessageInfo>();
        chat.OnRoomChatMessageReceived += shown.Add;

        chat.OnChatReceived(RoomChat("7", 999));
        Assert.Empty(shown);
        Assert.Empty(FriendsManager.Instance.Challenges.GetChatMessages());

        chat.OnChatReceived(RoomChat("7", (int)ChatManager.ChatIDs.chat_room_1));
        Assert.Equal(ChatManager.ChatIDs.chat_room_1, Assert.Single(shown).messageId);
        Assert.Equal("7", Assert.Single(FriendsManager.Instance.Challenges.GetChatMessages()).userId);
    }

    [Fact]
    public void FriendStatusesStopWhenReceptionIsTurnedOff()
    {
        FriendsManager friends = FriendsManager.Instance;
        List<int> onlineCounts = new List<int>();
        friends.UserFriends.OnFriendsOnlineCountChanged += onlineCounts.Add;
        friends.OnFriendsListReceived(new List<golf.friend_info>
        {
            new golf.friend_info { user_id = "2", display_name = "Ann", is_online = true },
            new golf.friend_info { user_id = "3", display_name = "Bob" }
        });

        friends.OnFriendOnlineReceived("3", "Bob");
        friends.OnFriendOnlineReceived("9", "Stranger");
        Assert.Equal(new[] { 1, 2 }, onlineCounts);
        Assert.True(friends.UserFriends.GetFriendData("3").StatusDetails.IsChallengable);
        Assert.False(friends.UserFriends.IsFriend("9"));

        friends.NotificationSettings.ShouldReceiveFriendsStatus = false;
        friends.OnFriendOnlineReceived("3", "Bob");
        Assert.Equal(0, friends.UserFriends.OnlineFriendsCount);
        Assert.Equal(new[] { 1, 2, 0 }, onlineCounts);
    }

    [Fact]
    public void AnInvitePutOffDuringAMatchComesBackWhenItEnds()
    {
        UIManager ui = new GameObject("UIManager").AddComponent<UIManager>();
        AddAnalytics();
        // Not started (no login); its state is set to a match without entering one.
        GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
        game.enabled = false;
        typeof(GameStateHandler).GetField("currentGameStateType", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game.State, GameState.GameStateTypes.Playing);
        GolfNotification.NotificationsManager toasts = ui.Show<GolfNotification.NotificationsManager>();

        FriendsManager.Instance.OnRoomInviteReceived(new RoomInviteData("room1", "5", "5"));
        EngineLoop.RunFor(0.1f);
        Assert.True(toasts.IsShowingNotificationOfType(GolfNotification.NotificationType.FriendChallange));

        toasts.Signal_OnLaterRelease();
        EngineLoop.RunFor(0.1f);
        Assert.False(toasts.IsShowingNotificationOfType(GolfNotification.NotificationType.FriendChallange));

        FriendsManager.Instance.OnMatchFinished();
        EngineLoop.RunFor(0.1f);
        Assert.True(toasts.IsShowingNotificationOfType(GolfNotification.NotificationType.FriendChallange));
    }

    [Fact]
    public void DeniedAdConsentRefusesTheNextRewardedVideo()
    {
        UIManager ui = new GameObject("UIManager").AddComponent<UIManager>();
        AddAnalytics();
        GolfGDPR gdpr = new GameObject("GolfGDPR").AddComponent<GolfGDPR>();
        gdpr.SetConfigurationParameters(new PrivacyPolicyParameters(), new AdConsentParameters { repetitionsRequestsInterval = 2 });
        GolfVideoAds.Instance.OnDataFromSessionStateReceived(new golf.video_ads_data { video_progressive_reward_data = new golf.video_progressive_reward_data() });
        VideoAdsManager.StandInAdsAvailable = true;

        gdpr.ShowTargetedAdsPopup(false);
        ui.Get<UIPrivacyPolicyPopup>().Signal_OnDenyRelease();
        Assert.False(ui.IsActiveInScene<UIPrivacyPolicyPopup>());
        Assert.False(VideoAdsManager.TargetedAdsConsentIsGiven);

        VideoPlayResult result = VideoPlayResult.Completed;
        GolfVideoAds.Instance.ShowRewardedVideo("progressiveReward", r => result = r);
        Assert.Equal(VideoPlayResult.DidNotStart, result);
        Assert.True(ui.IsActiveInScene<UITargetAdsNegativePopup>());

        // Consent given again from the options screen lets the video play.
        gdpr.ShowTargetedAdsPopup(true);
        ui.Get<UITargetAdsPopup>().Signal_OnAllowRelease();
        Assert.True(VideoAdsManager.TargetedAdsConsentIsGiven);
        GolfVideoAds.Instance.ShowRewardedVideo("progressiveReward", r => result = r);
        Assert.Equal(VideoPlayResult.Completed, result);
    }

    [Fact]
    public void InterstitialsStayOffForPurchasers()
    {
        VideoAdsManager.StandInAdsAvailable = true;
        for (int i = 0; i < 3; i++)
            GolfVideoAds.Instance.IncrementNumberOfPlayedMatches();

        GolfInApps.Instance.OnSessionStateReceived(true);
        Assert.False(new GolfGDPR.GameInteractions().GetInterstitialsAreEnabled());
        Assert.False(GolfVideoAds.Instance.ShouldShowInterstitial);

        GolfInApps.Instance.OnSessionStateReceived(false);
        Assert.True(new GolfGDPR.GameInteractions().GetInterstitialsAreEnabled());
        Assert.True(GolfVideoAds.Instance.ShouldShowInterstitial);

        // An interstitial that played restarts the count.
        GolfVideoAds.Instance.OnInterstitialVideoShown(VideoPlayResult.Completed);
        Assert.False(GolfVideoAds.Instance.ShouldShowInterstitial);
    }
}
