/*
 * Toast for a friend coming online, kept only while the player is offgame and their settings ask
 * for friend status. Seen, clicked and dismissed interactions go to analytics, and accepting also
 * logs an invite and sends a challenge to that friend by user id.
 */
using GolfAnalyticsUtils.EventsData;

namespace GolfNotification
{
    /// <summary>
    /// A friend came online; accepting challenges them.
    /// </summary>
    public class FriendOnlineNotifData : NotificationData
    {
        private string userId;
        private string displayName;

        public FriendOnlineNotifData(string userId, string displayName)
        {
            this.userId = userId;
            this.displayName = displayName;
            // Leaves by itself after four seconds; any toast with a higher priority goes ahead of
            // it in the queue.
            Priority = 1;
            Alert = 4f;
            Type = NotificationType.FriendOnline;
        }

        public override string Message
        {
            get { return LocalizationManager.Instance.GetLocaleString("notif_friend_online").Replace("$", displayName); }
        }

        public override bool HasAnswers { get { return true; } }

        /// <summary>
        /// Shown only in the menu, where the player can take up a challenge.
        /// </summary>
        public override bool IsExpired()
        {
            // NotificationsManager checks this before showing and every frame while shown, so
            // entering a match or turning friend status off closes the toast unanswered.
            return !GameManager.Instance.IsOffgame || !FriendsManager.Instance.NotificationSettings.ShouldReceiveFriendsStatus;
        }

        public override void OnShown()
        {
            if (GolfAnalytics.Instance != null)
                GolfAnalytics.Instance.OnFriendStatusNotification(FriendStatusNotificationInteraction.Seen, false);
        }

        public override void OnAnswered(bool accept)
        {
            if (GolfAnalytics.Instance != null)
                GolfAnalytics.Instance.OnFriendStatusNotification(accept ? FriendStatusNotificationInteraction.Clicked : FriendStatusNotificationInteraction.Dismissed, false);
            if (accept)
            {
                if (GolfAnalytics.Instance != null)
                    GolfAnalytics.Instance.OnInviteSentFromFriendOnlineNotification();
                FriendsManager.Instance.Challenges.Challenge(userId);
            }
        }
    }
}
