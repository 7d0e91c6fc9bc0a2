/// <summary>
/// Ball power 9000, for sand. It has no per-frame effect: BallPowerHandler counts the
/// equipped ones (Enumerate) and spends one on unequip.
/// </summary>
public class BallPowerSandMan : BallPower, IBallPower
{
    public void Execute()
    {
    }
}
