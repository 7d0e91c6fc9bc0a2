/// <summary>
/// Binds ClubStatConfigList to NewClubStatControlConfig, giving those settings their own list type.
/// </summary>
public class NewClubStatControlConfigList : ClubStatConfigList<NewClubStatControlConfig>
{
}
