using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The GDPR privacy policy popup, in one of four variants: the policy alone, the policy with ad
/// consent (with rewarded videos, or interstitials only), or the targeted ads question asked when
/// an ad is requested after a denial. The answer goes to the GDPR manager.
/// </summary>
public class UIPrivacyPolicyPopup : UIPopup
{
    public enum PrivacyPolicyType
    {
        JustPrivacyPolicy,
        AdConsentWithRewards,
        AdConsentJustInterstitials,
        TargetedAds
    }

    public Text TfTitle;
    public Text TfDescription;
    public Text TfAcceptLabel;
    public Text TfDenyLabel;
    public Text TfPolicyLinkLabel;
    public GameObject DenyButtonGo;

    private PrivacyPolicyType policyType;

    public void Setup(PrivacyPolicyType type)
    {
        policyType = type;
        TfTitle.text = LocalizationManager.Instance.GetLocaleString("privacy_policy_title");
        TfDescription.text = LocalizationManager.Instance.GetLocaleString("privacy_policy_descr_" + type.ToString());
        TfAcceptLabel.text = LocalizationManager.Instance.GetLocaleString("menu_yes");
        TfDenyLabel.text = LocalizationManager.Instance.GetLocaleString("menu_no");
        TfPolicyLinkLabel.text = LocalizationManager.Instance.GetLocaleString("privacy_policy_link");
        // The policy alone is only accepted; every other variant asks a yes or no.
        DenyButtonGo.SetActive(type != PrivacyPolicyType.JustPrivacyPolicy);
    }

    public void Signal_OnAcceptRelease()
    {
        Answer(true);
    }

    public void Signal_OnDenyRelease()
    {
        Answer(false);
    }

    public void Signal_OnPolicyLinkRelease()
    {
        GolfGDPR.Instance.OpenLinkToPrivacyPolicy();
    }

    private void Answer(bool adConsentIsGiven)
    {
        if (IsAnimating)
            return;

        if (policyType == PrivacyPolicyType.TargetedAds)
            GolfGDPR.Instance.SetTargetedAdsChoice(false, adConsentIsGiven);
        else
            GolfGDPR.Instance.AcceptPrivacyPolicy(adConsentIsGiven);
    }

    /// <summary>
    /// Closed by the GDPR manager once it has the answer.
    /// </summary>
    public void DismissPanel()
    {
        UIManager.Instance.Hide<UIPrivacyPolicyPopup>();
    }
}
