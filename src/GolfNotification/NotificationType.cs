/*
 * Kinds of game notification, implicitly numbered zero to five in order.
 */
namespace GolfNotification
{
    public enum NotificationType
    {
        Achievement,
        FriendChallange,
        FriendOnline,
        ChallangeSent,
        ChallengeMatchStart,
        ChallengeHostChanged
    }
}
