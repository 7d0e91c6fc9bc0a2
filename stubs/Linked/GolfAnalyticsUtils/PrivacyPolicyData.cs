// Stand-in for the GDPR SDK's analytics data: one privacy policy / ad consent action, cleared after each post.
namespace GolfAnalyticsUtils.EventsData
{
    public class PrivacyPolicyData
    {
        public PrivacyPolicyData()
        {
            Clear();
        }

        public enum Actions
        {
            None = 0,
            PrivacyPolicySeen,
            PrivacyPolicyLink,
            PrivacyPolicyAdPermission,
            OptionsTargetedAdsAllowed,
            TargetedAdsPopupSeen,
            AdConsentPopupChoice
        }

        public Actions Action { get; private set; }
        public bool IsRevokingConsent { get; private set; }
        public bool AdConsentIsGiven { get; private set; }

        public void Clear()
        {
            Action = Actions.None;
            IsRevokingConsent = false;
            AdConsentIsGiven = false;
        }

        public void OnPrivacyPolicySeen()
        {
            Action = Actions.PrivacyPolicySeen;
        }

        public void OnPrivacyPolicyLink()
        {
            Action = Actions.PrivacyPolicyLink;
        }

        public void OnPrivacyPolicyAdPermission(bool adConsentIsGiven)
        {
            Action = Actions.PrivacyPolicyAdPermission;
            AdConsentIsGiven = adConsentIsGiven;
        }

        public void OnGdprOptionsTargetedAdsAllowed()
        {
            Action = Actions.OptionsTargetedAdsAllowed;
            AdConsentIsGiven = true;
        }

        public void OnUserSawTargetedAdsPopup(bool isRevokingConsent)
        {
            Action = Actions.TargetedAdsPopupSeen;
            IsRevokingConsent = isRevokingConsent;
        }

        public void OnAdConsentPopupChoice(bool isRevokingConsent, bool adConsentIsGiven)
        {
            Action = Actions.AdConsentPopupChoice;
            IsRevokingConsent = isRevokingConsent;
            AdConsentIsGiven = adConsentIsGiven;
        }
    }
}
