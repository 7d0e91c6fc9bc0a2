/// <summary>
/// Another user's public data, as a challenge row shows it.
/// </summary>
public class UserData
{
    public CoreUserDetails CoreDetails;
}
