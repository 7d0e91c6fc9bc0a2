using UnityEngine.UI;

/// <summary>
/// Rush (and tutorial) hole result: the holes the local player has completed.
/// </summary>
public class UIFlyerScoreRush : UIFlyer
{
    public Text TfScore;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        TfScore.text = "+1";
    }
}
