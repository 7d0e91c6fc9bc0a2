/*
 * Wraps one room challenge request as a toast, and the request type decides how it behaves. An
 * invite never expires, can be postponed during a match and reports its answers to analytics. A
 * match start shows a live countdown and expires once the room changes or its time-out passes.
 * Every answer, postponement and close is passed on to FriendsManager with the request.
 */
using GolfAnalyticsUtils.EventsData;
using UnityEngine;

namespace GolfNotification
{
    /// <summary>
    /// A room invite or a room match start, answered from the toast. A match start closes by
    /// itself when the room's answer time runs out or the room is gone.
    /// </summary>
    public class FriendChallengeNotifData : NotificationData
    {
        public FriendsChallengesRequestData Request { get; private set; }
        public bool WasPostponed { get; private set; }

        private bool IsInvite
        {
            get { return Request.RequestType == FriendsChallengesRequestData.Type.RoomInvite; }
        }

        public FriendChallengeNotifData(FriendsChallengesRequestData request, bool wasPostponed, int priority, float alert)
        {
            Request = request;
            WasPostponed = wasPostponed;
            Priority = priority;
            Alert = alert;
            // Type is fixed here from the request type, so NotificationsManager can find and
            // remove invites and match starts separately.
            Type = IsInvite ? NotificationType.FriendChallange : NotificationType.ChallengeMatchStart;
        }

        public override string Message
        {
            get
            {
                if (IsInvite)
                    return LocalizationManager.Instance.GetLocaleString("notif_friend_challenge").Replace("$", UserName(Request.SenderId));

                // The time-out is compared with the native realtime clock, so it is an absolute
                // timestamp. The remaining time is clamped at zero and rounded up, so 4.2 seconds
                // left shows 5.
                float secondsLeft = Mathf.Max(0f, FriendsManager.Instance.Challenges.GetMatchRequestTimeOut() - PluginsUtils.GetNativeRealtimeSinceStartup());
                return LocalizationManager.Instance.GetLocaleString("notif_challenge_match_start").Replace("$", Mathf.CeilToInt(secondsLeft).ToString());
            }
        }

        public override bool HasAnswers { get { return true; } }

        /// <summary>
        /// Only an invite that reaches a player in a match can wait for the match end.
        /// </summary>
        public override bool CanPostpone
        {
            get { return IsInvite && !GameManager.Instance.IsOffgame; }
        }

        public override bool IsExpired()
        {
            if (IsInvite)
                return false;

            FriendsChallenges challenges = FriendsManager.Instance.Challenges;
            // A match start belongs to one room; with no room, or a different room, it is expired.
            if (!challenges.HasRoom || challenges.RoomId != Request.RoomId)
                return true;

            float timeOut = challenges.GetMatchRequestTimeOut();
            // A negative time-out counts as unset, so the toast then stays until the room changes.
            return timeOut >= 0f && PluginsUtils.GetNativeRealtimeSinceStartup() > timeOut;
        }

        public override void OnAnswered(bool accept)
        {
            if (IsInvite && GolfAnalytics.Instance != null)
                GolfAnalytics.Instance.OnRoomInviteNotificationInteraction(accept ? RoomInviteNotificationInteraction.Accepted : RoomInviteNotificationInteraction.Declined, WasPostponed);

            FriendsManager.Instance.AnswerChallengeRequest(Request, accept);
        }

        public override void OnPostponed()
        {
            if (GolfAnalytics.Instance != null)
                GolfAnalytics.Instance.OnRoomInviteNotificationInteraction(RoomInviteNotificationInteraction.Later, WasPostponed);
            FriendsManager.Instance.PostponeChallengeRequest(Request);
        }

        public override void OnClosed(bool answered)
        {
            // Only an unanswered invite is reported as timed out; answers and Later arrive here
            // with answered true and were already reported.
            if (!answered && IsInvite && GolfAnalytics.Instance != null)
                GolfAnalytics.Instance.OnRoomInviteNotificationInteraction(RoomInviteNotificationInteraction.TimedOut, WasPostponed);

            FriendsManager.Instance.OnChallengeToastClosed(Request);
        }
    }
}
