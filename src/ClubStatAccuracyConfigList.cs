/// <summary>
/// Non-generic ScriptableObject type that holds ClubStatAccuracyConfig entries, read by index.
/// </summary>
public class ClubStatAccuracyConfigList : ClubStatConfigList<ClubStatAccuracyConfig>
{
}
