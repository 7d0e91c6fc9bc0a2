// Stand-in for the GDPR SDK: the game's tracking of what the user saw and chose.
public interface GDPRAnalytics
{
    void TrackUserSawPrivacyPolicyPopup();

    void TrackPrivacyPolicyAdPermission(bool adConsentIsGiven);

    void TrackOptionsTargetedAdsAllowed();

    void TrackUserSawTargetedAdsPopup(bool isRevokingConsent);

    void TrackAdConsentPopupChoice(bool isRevokingConsent, bool adConsentIsGiven);
}
