/// <summary>
/// One Facebook friend as the friends list shows it: who, level, country, winnings and status.
/// </summary>
public class FriendData
{
    public class FriendStatusDetails
    {
        public bool IsOnline;
        public bool IsChallengable;
        public bool IsInSameDataCenter;
        public string FacebookId;
    }

    public CoreUserDetails CoreDetails;
    public string CountryCode;
    public int Level;
    public ulong TotalWinnings;
    public FriendStatusDetails StatusDetails = new FriendStatusDetails();

    /// <summary>
    /// Copies the status too, so a page holding the copy cannot change the stored friend.
    /// </summary>
    public FriendData Clone()
    {
        FriendData copy = (FriendData)MemberwiseClone();
        copy.CoreDetails = new CoreUserDetails(CoreDetails.Id, CoreDetails.DisplayName);
        copy.StatusDetails = new FriendStatusDetails
        {
            IsOnline = StatusDetails.IsOnline,
            IsChallengable = StatusDetails.IsChallengable,
            IsInSameDataCenter = StatusDetails.IsInSameDataCenter,
            FacebookId = StatusDetails.FacebookId
        };
        return copy;
    }
}
