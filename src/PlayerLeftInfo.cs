/// <summary>
/// Pairs a player's numeric ID with their display name.
/// </summary>
public struct PlayerLeftInfo
{
    public uint ID;
    public string displayName;
    public PlayerLeftInfo(uint ID, string displayName)
    {
        this.ID = ID;
        this.displayName = displayName;
    }
}
