/// <summary>
/// Holds one ball power's configured id and the name shown for it.
/// </summary>
public class BallPowerConfig
{
    public int ID;
    public string DisplayName;
}
