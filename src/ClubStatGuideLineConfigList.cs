/// <summary>
/// ScriptableObject list of guideline configs, indexed by ClubStatHandler for the Guideline stat.
/// </summary>
public class ClubStatGuideLineConfigList : ClubStatConfigList<ClubStatGuideLineConfig>
{ }
