/*
 * Builds the host-changed toast. Its text names the room's current host, looked up each time the
 * message is read rather than when the notification is made.
 */
namespace GolfNotification
{
    /// <summary>
    /// Tells the room that its host left and who hosts it now.
    /// </summary>
    public class FriendChallengeHostChangedNotifData : NotificationData
    {
        public string PreviousHostId { get; private set; }

        public FriendChallengeHostChangedNotifData(string previousHostId, int priority, float alert)
        {
            PreviousHostId = previousHostId;
            Priority = priority;
            Alert = alert;
            Type = NotificationType.ChallengeHostChanged;
        }

        public override string Message
        {
            get
            {
                FriendsChallenges challenges = FriendsManager.Instance.Challenges;
                string hostId = challenges.HasRoom ? challenges.RoomHostId : string.Empty;
                // If the local player is the new host, their own display name is used. Any other
                // id goes through UserName, which gives an empty name when neither friends nor
                // strangers know it, including the empty id when there is no room.
                string hostName = hostId == PlayerData.Instance.Id ? PlayerData.Instance.CoreDetails.DisplayName : UserName(hostId);
                return LocalizationManager.Instance.GetLocaleString("notif_challenge_host_changed").Replace("$", hostName);
            }
        }
    }
}
