/// <summary>
/// Ball power 9001, for ice. It has no per-frame effect: BallPowerHandler counts the
/// equipped ones (Enumerate) and spends one on unequip.
/// </summary>
public class BallPowerIceBraker : BallPower, IBallPower
{
    public void Execute()
    {
    }
}
