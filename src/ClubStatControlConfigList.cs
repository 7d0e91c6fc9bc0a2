/// <summary>
/// ScriptableObject list of ClubStatControlConfig entries, which ClubStatHandler reads at index 0.
/// </summary>
public class ClubStatControlConfigList : ClubStatConfigList<ClubStatControlConfig>
{
}
