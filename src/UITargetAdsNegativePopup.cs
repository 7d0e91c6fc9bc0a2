using UnityEngine.UI;

/// <summary>
/// Tells the player that no ad can be shown because ad consent was denied.
/// </summary>
public class UITargetAdsNegativePopup : UIPopup
{
    public Text TfDescription;
    public Text TfContinueLabel;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        TfDescription.text = LocalizationManager.Instance.GetLocaleString("privacy_policy_ad_denied");
        TfContinueLabel.text = LocalizationManager.Instance.GetLocaleString("menu_continue");
    }

    public void Signal_OnContinueRelease()
    {
        if (!IsAnimating)
            UIManager.Instance.Hide<UITargetAdsNegativePopup>();
    }

    public override void OnBackButton()
    {
        Signal_OnContinueRelease();
    }
}
