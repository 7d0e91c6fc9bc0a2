using UnityEngine;

/// <summary>
/// Power that shows the exact shot power (in percent) on the power meter while the player aims.
/// </summary>
public class BallPowerMeter : BallPower, IBallPower
{
    private UIBallPowerMeter meter;

    public void Execute()
    {
        if (meter == null)
        {
            meter = Object.FindObjectOfType<UIBallPowerMeter>();
        }
        if (meter != null)
        {
            meter.SetValue(Manager<InputsManager>.Instance.InputBall.CurrentShootPower);
        }
    }
}
