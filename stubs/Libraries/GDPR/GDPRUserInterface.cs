// Stand-in for the GDPR SDK: the popups the game shows for it.
public interface GDPRUserInterface
{
    void ShowPrivacyPolicyPopup();

    void DismissPrivacyPolicyPopup();

    void ShowTargetedAdsPopup(bool isRevokingConsent);

    void DismissTargetedAdsPopup();

    void ShowAdCannotBeTriggeredPopup();
}
