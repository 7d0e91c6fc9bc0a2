/// <summary>
/// A user's id and display name, as shown in ranks, rooms and friend lists.
/// </summary>
public class CoreUserDetails
{
    private const string GUEST_PREFIX = "Guest_";

    public string Id;
    public string DisplayName;

    public CoreUserDetails(object userId, object displayName)
    {
        Id = userId == null ? string.Empty : userId.ToString();
        DisplayName = displayName == null ? string.Empty : displayName.ToString();
    }

    /// <summary>
    /// Empty names become a guest name, so every row shows something.
    /// </summary>
    public static string BuildDisplayName(string playerDisplayName)
    {
        return string.IsNullOrEmpty(playerDisplayName) ? GUEST_PREFIX + "Player" : playerDisplayName;
    }

    /// <summary>
    /// Facebook names keep only the first name, e.g. "Ann Lee" gives "Ann".
    /// </summary>
    public static string BuildDisplayNameFromFacebookName(string displayName)
    {
        if (string.IsNullOrEmpty(displayName))
        {
            return BuildDisplayName(displayName);
        }
        return displayName.Trim().Split(' ')[0];
    }

    public bool DisplayNameContains(string searchStr)
    {
        return string.IsNullOrEmpty(searchStr) || DisplayName.ToLower().Contains(searchStr.ToLower());
    }
}
