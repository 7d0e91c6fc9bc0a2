/// <summary>
/// ScriptableObject list of parabolic power configs, also read directly by GetParabolicPowerConfig.
/// </summary>
public class ClubStatParabolicPowerConfigList : ClubStatConfigList<ClubStatParabolicPowerConfig>
{
}
