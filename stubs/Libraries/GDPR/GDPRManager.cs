// Stand-in for the GDPR SDK's manager: decides when the privacy policy and ad consent popups show, and records the choices.
using UnityEngine;

public class GDPRManager : MonoBehaviour
{
    private const string k_policyAccepted = "gdpr_policy_accepted";
    private const string k_policyTimesShown = "gdpr_policy_times_shown";
    private const string k_sessionsSincePolicyShown = "gdpr_policy_sessions_since_shown";
    private const string k_adConsent = "gdpr_ad_consent"; // -1 never asked, 0 denied, 1 given
    private const string k_adRequestsSinceDenial = "gdpr_ad_requests_since_denial";

    protected static GDPRManager instance;

    public string endpointUrl;
    public string endpointUrl_Development;
    public string endpointUrl_Production;

    private GDPRAnalytics analytics;
    private GDPRUserInterface userInterface;
    private GDPRGameInteractions gameInteractions;
    private PrivacyPolicyParameters policyParameters;
    private AdConsentParameters adConsentParameters;
    private bool policyShownWithAdConsent;

    protected void Awake()
    {
        instance = this;
    }

    public void SetImplementations(GDPRAnalytics analytics, GDPRUserInterface userInterface, GDPRGameInteractions gameInteractions)
    {
        this.analytics = analytics;
        this.userInterface = userInterface;
        this.gameInteractions = gameInteractions;
    }

    public void SetConfigurationParameters(PrivacyPolicyParameters policyData, AdConsentParameters adsData)
    {
        policyParameters = policyData;
        adConsentParameters = adsData;
    }

    // Ad consent is only asked along with the policy when the game shows ads at all.
    public bool ShouldUseVariationPolicyWithAdConsent
    {
        get
        {
            return policyParameters != null && policyParameters.variationPolicyWithAdConsentIsEnabled
                && !policyParameters.variationJustPolicyIsEnabled
                && (gameInteractions.GetVideoAdsAreEnabled() || gameInteractions.GetInterstitialsAreEnabled());
        }
    }

    public bool PrivacyPolicyIsAccepted
    {
        get { return PlayerPrefs.GetInt(k_policyAccepted, 0) == 1; }
    }

    // Called once per session: hands the stored consent to the game, then shows the policy if due.
    public void Initialize(string userId, string countryCode, string token)
    {
        Debug.Log("GDPR: initialize user " + userId + " country " + countryCode + " endpoint " + endpointUrl);
        int adConsent = PlayerPrefs.GetInt(k_adConsent, -1);
        if (adConsent >= 0)
        {
            gameInteractions.UpdateTargetedAdsConsentChoice(adConsent == 1);
        }
        if (CountSessionAndCheckPolicyDue())
        {
            policyShownWithAdConsent = ShouldUseVariationPolicyWithAdConsent;
            userInterface.ShowPrivacyPolicyPopup();
            analytics.TrackUserSawPrivacyPolicyPopup();
        }
    }

    // Until accepted, the policy shows in the first session and then every repetitionsSessionsInterval
    // sessions, at most repetitionsMaxTimes times.
    private bool CountSessionAndCheckPolicyDue()
    {
        if (policyParameters == null || !policyParameters.isEnabled || PrivacyPolicyIsAccepted)
        {
            return false;
        }
        int timesShown = PlayerPrefs.GetInt(k_policyTimesShown, 0);
        if (timesShown >= policyParameters.repetitionsMaxTimes)
        {
            return false;
        }
        int sessions = PlayerPrefs.GetInt(k_sessionsSincePolicyShown, 0) + 1;
        bool due = timesShown == 0 || sessions >= policyParameters.repetitionsSessionsInterval;
        PlayerPrefs.SetInt(k_sessionsSincePolicyShown, due ? 0 : sessions);
        if (due)
        {
            PlayerPrefs.SetInt(k_policyTimesShown, timesShown + 1);
        }
        PlayerPrefs.Save();
        return due;
    }

    // The privacy policy popup's answer; adConsentIsGiven counts only when the popup asked for it.
    public void AcceptPrivacyPolicy(bool adConsentIsGiven)
    {
        PlayerPrefs.SetInt(k_policyAccepted, 1);
        PlayerPrefs.Save();
        if (policyShownWithAdConsent)
        {
            RecordAdConsent(adConsentIsGiven);
            analytics.TrackPrivacyPolicyAdPermission(adConsentIsGiven);
        }
        userInterface.DismissPrivacyPolicyPopup();
    }

    // From the options screen (revoking) or from an ad asked for after a denial.
    public void ShowTargetedAdsPopup(bool isRevokingConsent)
    {
        userInterface.ShowTargetedAdsPopup(isRevokingConsent);
        analytics.TrackUserSawTargetedAdsPopup(isRevokingConsent);
    }

    // The targeted ads popup's answer.
    public void SetTargetedAdsChoice(bool isRevokingConsent, bool adConsentIsGiven)
    {
        RecordAdConsent(adConsentIsGiven);
        analytics.TrackAdConsentPopupChoice(isRevokingConsent, adConsentIsGiven);
        if (isRevokingConsent && adConsentIsGiven)
        {
            analytics.TrackOptionsTargetedAdsAllowed();
        }
        userInterface.DismissTargetedAdsPopup();
    }

    // Asked by the game before an ad plays. After a denial the ad is refused, unless the denial
    // takes to the video; every repetitionsRequestsInterval-th refusal asks for consent again.
    public bool CanTriggerAd()
    {
        if (PlayerPrefs.GetInt(k_adConsent, -1) != 0 || adConsentParameters == null || adConsentParameters.denialTakesToVideo)
        {
            return true;
        }
        int requests = PlayerPrefs.GetInt(k_adRequestsSinceDenial, 0) + 1;
        bool askAgain = requests >= adConsentParameters.repetitionsRequestsInterval;
        PlayerPrefs.SetInt(k_adRequestsSinceDenial, askAgain ? 0 : requests);
        PlayerPrefs.Save();
        if (askAgain)
        {
            ShowTargetedAdsPopup(false);
        }
        else
        {
            userInterface.ShowAdCannotBeTriggeredPopup();
        }
        return false;
    }

    private void RecordAdConsent(bool adConsentIsGiven)
    {
        PlayerPrefs.SetInt(k_adConsent, adConsentIsGiven ? 1 : 0);
        PlayerPrefs.SetInt(k_adRequestsSinceDenial, 0);
        PlayerPrefs.Save();
        gameInteractions.UpdateTargetedAdsConsentChoice(adConsentIsGiven);
    }
}
