// Stand-in for the GDPR SDK: what follows a denied ad consent.
public class AdConsentParameters
{
    public bool denialTakesToVideo;
    public int repetitionsRequestsInterval;
}
