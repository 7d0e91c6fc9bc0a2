/// <summary>
/// ScriptableObject list of parabolic accuracy configs, chosen by index in ClubStatHandler.
/// </summary>
public class ClubStatParabolicAccuracyConfigList : ClubStatConfigList<ClubStatParabolicAccuracyConfig>
{
}
