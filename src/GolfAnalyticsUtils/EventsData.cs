/*
 * Defines the string identifiers for analytics events, plus enums recording how a user responded
 * to friend-status and room-invite notifications. The identifiers are plain string constants, and
 * the enums take implicit values starting at zero.
 */
namespace GolfAnalyticsUtils
{
    /// <summary>
    /// Because these are const, their values are copied into any compiled code that reads them. The
    /// string value, not the field name, is the identifier: Match, for example, yields
    /// "client_match".
    /// </summary>
    public static class EventsIds
    {
        public const string Chest = "chest";
        public const string Customization = "character_customisation";
        public const string FacebookDetails = "facebook_details";
        public const string FacebookInviteAccepted = "invite_accepted";
        public const string FacebookInviteSent = "invite_sent";
        public const string FacebookLogin = "facebook_login";
        public const string FreeItems = "free_items";
        public const string FriendsStatusNotification = "friends_status_notifications";
        public const string MatchMaking = "match_making_result";
        public const string Match = "client_match";
        public const string Offer = "offer";
        public const string ShopVisit = "shop_visit";
        public const string Tutorial = "tutorial";
        public const string Upgrade = "upgrade";
        public const string VideoAds = "video_ads";
        public const string PrivacyPolicyConsent = "privacy_policy_consent";
        public const string RoomInvite = "room_invite";
    }
}

namespace GolfAnalyticsUtils.EventsData
{
    public enum FriendStatusNotificationInteraction
    {
        Seen,
        Dismissed,
        Clicked
    }

    /// <summary>
    /// TimedOut is the fourth member and has value three, so adding new members at the end keeps
    /// the existing values.
    /// </summary>
    public enum RoomInviteNotificationInteraction
    {
        Accepted,
        Declined,
        Later,
        TimedOut
    }
}
