/// <summary>
/// One row of the friends scroller: the Facebook invite row, or a friend.
/// </summary>
public class UIFriendData
{
    public FriendData friendData;
    public bool isFbSpamInvite;
    public bool isInvitableFriend;

    public bool IsChallengableFriend
    {
        get { return friendData != null && friendData.StatusDetails.IsChallengable; }
    }
}
