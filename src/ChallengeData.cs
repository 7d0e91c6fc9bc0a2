/// <summary>
/// A friend's pending challenge: the room the friend invited this player to.
/// </summary>
public class ChallengeData
{
    public string UserId;
    public string DisplayName;
    public string RoomId;

    public ChallengeData(string userId, string displayName, string roomId)
    {
        UserId = userId;
        DisplayName = displayName;
        RoomId = roomId;
    }
}
