using UnityEngine.UI;

/// <summary>
/// The targeted ads question from the options screen, where the player may revoke or give
/// consent. The answer goes to the GDPR manager.
/// </summary>
public class UITargetAdsPopup : UIPopup
{
    public Text TfDescription;
    public Text TfAllowLabel;
    public Text TfDenyLabel;

    private bool isRevokingConsent;

    public void Setup(bool isRevokingConsent)
    {
        this.isRevokingConsent = isRevokingConsent;
        TfDescription.text = LocalizationManager.Instance.GetLocaleString("privacy_policy_descr_TargetedAds");
        TfAllowLabel.text = LocalizationManager.Instance.GetLocaleString("menu_yes");
        TfDenyLabel.text = LocalizationManager.Instance.GetLocaleString("menu_no");
    }

    public void Signal_OnAllowRelease()
    {
        if (!IsAnimating)
            GolfGDPR.Instance.SetTargetedAdsChoice(isRevokingConsent, true);
    }

    public void Signal_OnDenyRelease()
    {
        if (!IsAnimating)
            GolfGDPR.Instance.SetTargetedAdsChoice(isRevokingConsent, false);
    }

    public void DismissPanel()
    {
        UIManager.Instance.Hide<UITargetAdsPopup>();
    }
}
