using GolfAnalyticsUtils.EventsData;

/// <summary>
/// Looks at the push notification the app was opened from; a friends update counts as a tap on
/// a friend status notification.
/// </summary>
public static class FriendsRemoteNotifications
{
    private const string FRIENDS_UPDATES_TYPE = "friends_updates";
    private static bool analyzed;

    /// <summary>
    /// Runs on every session state, but the start notification is looked at only once per launch.
    /// </summary>
    public static void Analyze()
    {
        if (analyzed)
            return;

        analyzed = true;
        if (PluginsUtils.GetStartNotificationType() == FRIENDS_UPDATES_TYPE && GolfAnalytics.Instance != null)
        {
            GolfAnalytics.Instance.OnFriendStatusNotification(FriendStatusNotificationInteraction.Clicked, true);
        }
    }
}
