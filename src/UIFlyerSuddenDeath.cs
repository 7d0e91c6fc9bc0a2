using UnityEngine.UI;

/// <summary>
/// Sudden death banner: the hole's timer ran out, or the match ended on it.
/// </summary>
public class UIFlyerSuddenDeath : UIFlyer
{
    public Text TfDescription;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        TfDescription.text = LocalizationManager.Instance.GetLocaleString("sudden_death_desc");
    }
}
