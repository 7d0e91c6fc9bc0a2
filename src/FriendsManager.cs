using System;
using System.Collections.Generic;
using GolfNotification;
using UnityEngine;

/// <summary>
/// The player's Facebook friends (list, online state, recent activity), the challenges they sent,
/// the current challenge room (Challenges) and the toasts that answer invites and match starts.
/// </summary>
public class FriendsManager : Manager<FriendsManager>, SettingsChangesListener
{
    public static new FriendsManager Instance
    {
        get { return Get(); }
    }

    /// <summary>
    /// Friends by user id, with the count of those online.
    /// </summary>
    public class FriendsList
    {
        public Action<int> OnFriendsOnlineCountChanged;
        public List<FriendData> All = new List<FriendData>();

        public int OnlineFriendsCount
        {
            get { return All.FindAll(o => o.StatusDetails.IsOnline).Count; }
        }

        public bool IsFriend(string userId)
        {
            return GetFriendData(userId) != null;
        }

        public FriendData GetFriendData(string userId)
        {
            return All.Find(o => o.CoreDetails.Id == userId);
        }

        public void NotifyOnlineCountChanged()
        {
            if (OnFriendsOnlineCountChanged != null)
                OnFriendsOnlineCountChanged.Invoke(OnlineFriendsCount);
        }
    }

    /// <summary>
    /// When each friend was last known online, for the "recently online" label.
    /// </summary>
    public class OnlineTimes
    {
        public const float RECENT_SECONDS = 24f * 3600f;

        private Dictionary<string, DateTime> lastOnline = new Dictionary<string, DateTime>();

        public void SetOnlineNow(string userId)
        {
            lastOnline[userId] = DateTime.UtcNow;
        }

        public bool WasRecentlyOnline(string userId)
        {
            DateTime time;
            return lastOnline.TryGetValue(userId, out time) && (DateTime.UtcNow - time).TotalSeconds < RECENT_SECONDS;
        }

        /// <summary>
        /// For example 90 minutes ago gives "1 " + the localized hour text.
        /// </summary>
        public string BuildRecentlyOnlineText(string userId)
        {
            DateTime time;
            if (!lastOnline.TryGetValue(userId, out time))
                return string.Empty;

            TimeSpan ago = DateTime.UtcNow - time;
            // The texts carry "$" for the number, as GameManager's time texts.
            if (ago.TotalMinutes < 60)
                return LocalizationManager.Instance.GetLocaleString("time_minute_text").Replace("$", Math.Max(1, (int)ago.TotalMinutes).ToString());
            if (ago.TotalHours < 24)
                return LocalizationManager.Instance.GetLocaleString("time_hour_text").Replace("$", ((int)ago.TotalHours).ToString());
            return LocalizationManager.Instance.GetLocaleString("time_day_text").Replace("$", ((int)ago.TotalDays).ToString());
        }

        public void RemoveOlderThanRecent()
        {
            List<string> old = new List<string>();
            foreach (KeyValuePair<string, DateTime> record in lastOnline)
            {
                if ((DateTime.UtcNow - record.Value).TotalSeconds >= RECENT_SECONDS)
                    old.Add(record.Key);
            }
            old.ForEach(o => lastOnline.Remove(o));
        }

        public void Clear()
        {
            lastOnline.Clear();
        }
    }

    public FriendsChallenges Challenges { get; private set; }
    public FriendsNotificationsSettings NotificationSettings { get; private set; }
    public FriendsList UserFriends { get; private set; }
    public OnlineTimes OnlineTimeRecords { get; private set; }

    public List<FriendData> AllFriends
    {
        get { return UserFriends.All; }
    }

    private ChallengesNotifications notifications = new ChallengesNotifications();
    private List<string> usersWithPendingChallenge = new List<string>();
    private bool matchStartToastPending;

    protected override void Awake()
    {
        base.Awake();
        Challenges = new FriendsChallenges();
        NotificationSettings = new FriendsNotificationsSettings(this);
        UserFriends = new FriendsList();
        OnlineTimeRecords = new OnlineTimes();
    }

    void Update()
    {
        // Queued challenge toasts go out one per frame, once no reward, matchmaking or login page
        // is open.
        if (UIManager.Instance != null)
            notifications.ShowChallengeToast();
    }

    public void OnSessionStateReceived(bool isNewSessionForNewUser)
    {
        Challenges.OnSessionStateReceived();
        notifications.Clear();
        matchStartToastPending = false;

        // Another account on this device must not see the previous account's friends.
        if (isNewSessionForNewUser)
        {
            UserFriends.All.Clear();
            OnlineTimeRecords.Clear();
            usersWithPendingChallenge.Clear();
            UserFriends.NotifyOnlineCountChanged();
        }
    }

    public void OnFriendsListReceived(List<golf.friend_info> friends)
    {
        UserFriends.All.Clear();
        foreach (golf.friend_info info in friends)
        {
            FriendData friend = new FriendData();
            friend.CoreDetails = new CoreUserDetails(info.user_id, info.display_name);
            friend.Level = info.level;
            friend.StatusDetails.FacebookId = info.facebook_id;
            friend.StatusDetails.IsOnline = info.is_online && NotificationSettings.ShouldReceiveFriendsStatus;
            // One server serves every friend here, and anyone online can take a challenge.
            friend.StatusDetails.IsInSameDataCenter = true;
            friend.StatusDetails.IsChallengable = friend.StatusDetails.IsOnline;
            UserFriends.All.Add(friend);

            if (friend.StatusDetails.IsOnline)
                OnlineTimeRecords.SetOnlineNow(info.user_id);
        }
        UserFriends.NotifyOnlineCountChanged();
        ClaimFacebookReferrals();
    }

    /// <summary>
    /// Invited friends (UISocialPage.SpamInviteRequestSent) who now play are claimed once each; the
    /// server pays the configured referral coins, and the wallet shows them.
    /// </summary>
    private void ClaimFacebookReferrals()
    {
        string key = PlayerData.Instance.CoreDetails.Id + UISocialPage.FB_INVITED_IDS_PP;
        List<string> invited = new List<string>(PlayerPrefs.GetString(key, string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
        List<string> joined = invited.FindAll(id => AllFriends.Exists(f => f.StatusDetails.FacebookId == id));
        if (joined.Count == 0)
            return;

        PlayerPrefs.SetString(key, string.Join(",", invited.FindAll(id => !joined.Contains(id))));
        PlayerPrefs.Save();
        OnRewardFacebookReferrals.Send(joined);
        PlayerData.Instance.CurrenciesData.AddSoftCurrency(joined.Count * ConfigurationManager.Instance.GetFacebookReferralRewardCoins());
        UIManager.Instance.Get<UIHeader>().UpdateCurrency();
    }

    public void OnFriendOnlineReceived(string userId, string displayName, bool isOnline = true)
    {
        FriendData friend = UserFriends.GetFriendData(userId);
        if (friend == null || !NotificationSettings.ShouldReceiveFriendsStatus)
            return;

        bool wasOnline = friend.StatusDetails.IsOnline;
        friend.StatusDetails.IsOnline = isOnline;
        friend.StatusDetails.IsChallengable = isOnline;
        OnlineTimeRecords.SetOnlineNow(userId);
        UserFriends.NotifyOnlineCountChanged();

        if (isOnline && !wasOnline && UIManager.Instance != null)
            NotificationsManager.Instance.EnqueueNotification(new FriendOnlineNotifData(userId, displayName));
    }

    /// <summary>
    /// Kept for any user: the activity can arrive before the friends list.
    /// </summary>
    public void OnRecentlyOnlineFriendsReceived(List<CoreUserDetails> users)
    {
        foreach (CoreUserDetails user in users)
        {
            OnlineTimeRecords.SetOnlineNow(user.Id);
        }
    }

    /// <summary>
    /// Challenges sent while this player was away become room invites from their host.
    /// </summary>
    public void OnChallengesReceived(List<ChallengeData> challenges)
    {
        foreach (ChallengeData challenge in challenges)
        {
            OnRoomInviteReceived(new RoomInviteData(challenge.RoomId, challenge.UserId, challenge.UserId));
        }
    }

    public void OnRoomInviteReceived(RoomInviteData roomInviteData)
    {
        // An invite to the room this player is already in needs no answer.
        if (Challenges.HasRoom && Challenges.RoomId == roomInviteData.RoomId)
            return;

        if (!usersWithPendingChallenge.Contains(roomInviteData.UserId))
            usersWithPendingChallenge.Add(roomInviteData.UserId);

        notifications.AddRoomInvite(roomInviteData);
    }

    /// <summary>
    /// Reached both from the forwarded start request and from the room countdown, so one toast is
    /// kept per start until it is answered or closed.
    /// </summary>
    public void OnRoomStartMatchReceived(string roomId, string hostId)
    {
        if (!Challenges.HasRoom || Challenges.RoomId != roomId || matchStartToastPending)
            return;

        matchStartToastPending = true;
        notifications.AddRoomMatchStart(roomId, hostId);
    }

    /// <summary>
    /// The toast's answer to an invite or a match start.
    /// </summary>
    public void AnswerChallengeRequest(FriendsChallengesRequestData request, bool accept)
    {
        if (request.RequestType == FriendsChallengesRequestData.Type.RoomInvite)
        {
            usersWithPendingChallenge.Remove(request.SenderId);
            Challenges.RespondToRoomInvite(new RoomInviteData(request.RoomId, request.HostId, request.SenderId), accept, request.TierId);
        }
        else if (Challenges.HasRoom && Challenges.RoomId == request.RoomId)
        {
            Challenges.RespondToRoomMatchStart(accept);
        }
    }

    /// <summary>
    /// "Later" on an invite during a match: it comes back when the match ends.
    /// </summary>
    public void PostponeChallengeRequest(FriendsChallengesRequestData request)
    {
        notifications.OnPostponed(request);
    }

    public void OnChallengeToastClosed(FriendsChallengesRequestData request)
    {
        if (request.RequestType == FriendsChallengesRequestData.Type.RoomMatchStart)
            matchStartToastPending = false;
    }

    public void OnMatchFinished()
    {
        notifications.OnMatchFinished();
    }

    /// <summary>
    /// Friends with a challenge waiting come first, then those online lately.
    /// </summary>
    public int GetSortingIndex(FriendData friend)
    {
        if (usersWithPendingChallenge.Contains(friend.CoreDetails.Id))
            return 0;
        if (OnlineTimeRecords.WasRecentlyOnline(friend.CoreDetails.Id))
            return 1;
        return 2;
    }

    public void RefreshRecentlyOnlineTimeRecords()
    {
        foreach (FriendData friend in UserFriends.All)
        {
            if (friend.StatusDetails.IsOnline)
                OnlineTimeRecords.SetOnlineNow(friend.CoreDetails.Id);
        }
        OnlineTimeRecords.RemoveOlderThanRecent();
    }

    /// <summary>
    /// With reception off no status update will arrive, so the shown online states are dropped.
    /// </summary>
    public void OnFriendsStatusReceptionDisabled()
    {
        foreach (FriendData friend in UserFriends.All)
        {
            friend.StatusDetails.IsOnline = false;
            friend.StatusDetails.IsChallengable = false;
        }
        UserFriends.NotifyOnlineCountChanged();
    }
}
