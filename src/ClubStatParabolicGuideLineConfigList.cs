/// <summary>
/// ScriptableObject list of parabolic guideline configs, selected in ClubStatHandler.SetClubConfig.
/// </summary>
public class ClubStatParabolicGuideLineConfigList : ClubStatConfigList<ClubStatParabolicGuideLineConfig>
{

}
