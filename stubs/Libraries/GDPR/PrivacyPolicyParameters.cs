// Stand-in for the GDPR SDK: when the privacy policy popup is shown.
public class PrivacyPolicyParameters
{
    public bool isEnabled;
    public bool variationJustPolicyIsEnabled;
    public bool variationPolicyWithAdConsentIsEnabled;
    public int repetitionsMaxTimes;
    public int repetitionsSessionsInterval;
}
