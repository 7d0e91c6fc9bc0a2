// Stand-in for the GDPR SDK: what it asks of and tells the game about ads.
public interface GDPRGameInteractions
{
    void UpdateTargetedAdsConsentChoice(bool adConsentIsGiven);

    bool GetVideoAdsAreEnabled();

    bool GetInterstitialsAreEnabled();
}
