/// <summary>
/// An invite to a challenge room; UserId is the user who sent it.
/// </summary>
public class RoomInviteData
{
    public string RoomId;
    public string HostId;
    public string UserId;

    public RoomInviteData(string roomId, string hostId, string userId)
    {
        RoomId = roomId;
        HostId = hostId;
        UserId = userId;
    }
}
