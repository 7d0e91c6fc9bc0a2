/*
 * Game side of the GDPR consent flow. Awake plugs the nested analytics, UI and game-interaction
 * implementations into the base manager. Once configuration parsing finishes, remote values fill
 * the privacy-policy and ad-consent parameters. When session state arrives, the manager is
 * initialized with the player id, country and ad token. The nested classes turn the base manager's
 * requests into popups, GolfAnalytics events and GolfVideoAds settings.
 */
using Mit_AdColony;
using Mit_McServices.CompanyInfo;
using UnityEngine;
using Mit_Applovin;
using Mit_FyberClient;
using Mit_HeyZap;
using Mit_RevMob;
using Mit_Unity;
using Mit_Vungle;
using golf;

public class GolfGDPR : GDPRManager
{
	public GolfGDPR ()
	{
	}

	public static new GolfGDPR Instance {
		get { return (GolfGDPR)GDPRManager.instance; }
	}

	private void Awake ()
	{
		base.Awake ();

		// The implementations are set right after base.Awake, before Start subscribes to
		// configuration and before any Initialize call from this class.
		base.SetImplementations (new Analytics (), new GolfGDPR.UserInterface (), new GolfGDPR.GameInteractions ());
	}

	private void Start ()
	{
		// The handler runs on each ConfigurationFileProcessed raised after this subscription.
		ConfigurationManager.Instance.ConfigurationFileProcessed += OnConfigDataParsed;
	}

	public void Initialize (string userId, string countryCode, string token)
	{
		// update endpoint url according server category
		if (GolfNetworkManager.Instance.CurrentServerData.Category == ServerData.ServerCategory.Live) {
			endpointUrl = endpointUrl_Production;
		} else {
			endpointUrl = endpointUrl_Development;
		}

		base.Initialize (userId, countryCode, token);
	}

	private void OnConfigDataParsed ()
	{
		// Without a GDPR config handler, the parameters are left as they were.
		if ((ConfigurationManager.Instance == null) || (ConfigurationManager.Instance.GdprConfigHandler == null)) {
			return;
		}

		GdprConfigHandler cm = ConfigurationManager.Instance.GdprConfigHandler;
		PrivacyPolicyParameters policyData = new PrivacyPolicyParameters {
			isEnabled = cm.GetBoolValue ("privacyPolicyPopupIsEnabled", true),
			variationJustPolicyIsEnabled = cm.GetBoolValue ("enableVariationJustPrivacyPolicy", false),
			variationPolicyWithAdConsentIsEnabled = cm.GetBoolValue ("EnableVariationPolicyWithAdConsent", true),
			repetitionsMaxTimes = cm.GetIntValue ("privacyPolicyPopupRepetitionsMaxTimes", 5),
			repetitionsSessionsInterval = cm.GetIntValue ("privacyPolicyPopupRepetitionsSessionsInterval", 2)
		};

		AdConsentParameters adsData = new AdConsentParameters {
			denialTakesToVideo = cm.GetBoolValue ("adConsentDenialTakesToVideo", false),
			repetitionsRequestsInterval = cm.GetIntValue ("adConsentPopupRepetitionsRequestsInterval", 1)
		};

		GolfGDPR.Instance.SetConfigurationParameters (policyData, adsData);
	}

	public void OnSessionStateReceived (session_state data)
	{
		string externalId = string.Empty;
		// The first AD-type token becomes the external id. If none is found, an empty string is
		// passed.
		foreach (subsystem_auth_token token_data in data.subsystem_auth_token_data) {
			if (token_data.type == subsystem_auth_token.subsystem_type.AD) {
				externalId = token_data.token;
				break;
			}
		}
		this.Initialize (PlayerData.Instance.Id, PlayerData.Instance.ActivityDetails.CountryCode, externalId);
	}

	public void OpenLinkToPrivacyPolicy ()
	{
		CompanyInfoManager.Instance.DisplayPrivacyPolicy ();
		GolfAnalytics.Instance.OnGdprPrivacyPolicyLink ();
	}

	#region Inner Classes: UserInterface, Analytics, GameInteractions

	public class UserInterface : GDPRUserInterface
	{
		public UserInterface ()
		{
		}

		public void ShowPrivacyPolicyPopup ()
		{
			UIPrivacyPolicyPopup.PrivacyPolicyType policyType;
			// The ad-consent variation shows the rewards version unless only interstitials are
			// enabled. Otherwise the plain privacy policy is shown.
			if (GolfGDPR.Instance.ShouldUseVariationPolicyWithAdConsent) {
				if (!GolfVideoAds.Instance.JustInterstitialsAreEnabled) {
					policyType = UIPrivacyPolicyPopup.PrivacyPolicyType.AdConsentWithRewards;
				} else {
					policyType = UIPrivacyPolicyPopup.PrivacyPolicyType.AdConsentJustInterstitials;
				}
			} else {
				policyType = UIPrivacyPolicyPopup.PrivacyPolicyType.JustPrivacyPolicy;
			}

			UIPrivacyPolicyPopup popup = UIManager.Instance.Show<UIPrivacyPolicyPopup> ();
			popup.Setup (policyType);
		}

		public void DismissPrivacyPolicyPopup ()
		{
			UIPrivacyPolicyPopup popup = UIManager.Instance.Get<UIPrivacyPolicyPopup> ();
			if (popup != null) {
				popup.DismissPanel ();
			}
		}

		public void ShowTargetedAdsPopup (bool isRevokingConsent)
		{
			// Revoking consent uses the dedicated popup. A first request reuses the privacy popup
			// in TargetedAds mode.
			if (isRevokingConsent) {
				// Show popup in settigns screen
				UITargetAdsPopup popup = UIManager.Instance.Show<UITargetAdsPopup> ();
				popup.Setup (isRevokingConsent);
			} else {
				// Show just in demand
				UIPrivacyPolicyPopup popup = UIManager.Instance.Show<UIPrivacyPolicyPopup> ();
				popup.Setup (UIPrivacyPolicyPopup.PrivacyPolicyType.TargetedAds);
			}
		}

		public void DismissTargetedAdsPopup ()
		{
			// Dismiss just in demand popup
			UIPrivacyPolicyPopup privacyPolicyPopup = UIManager.Instance.Get<UIPrivacyPolicyPopup> ();
			if (privacyPolicyPopup != null) {
				privacyPolicyPopup.DismissPanel ();
			}
			// Dismiss popup in settings screen
			UITargetAdsPopup targetAdsPopup = UIManager.Instance.Get<UITargetAdsPopup> ();
			if (targetAdsPopup != null) {
				targetAdsPopup.DismissPanel ();
			}
		}

		public void ShowAdCannotBeTriggeredPopup ()
		{
			UIManager.Instance.Show<UITargetAdsNegativePopup> ();

			// An open free coins popup is told that the negative popup appeared.
			UIFreeCoinsPopup freeCoinsPopup = UIManager.Instance.Get<UIFreeCoinsPopup> ();
			if (freeCoinsPopup != null) {
				freeCoinsPopup.OnAdCannotBeTriggeredPopupShown ();
			}
		}
	}

	public class Analytics : GDPRAnalytics
	{
		public Analytics ()
		{
		}

		public void TrackUserSawPrivacyPolicyPopup ()
		{
			GolfAnalytics.Instance.OnGdprPrivacyPolicyPopupSeen ();
		}

		public void TrackPrivacyPolicyAdPermission (bool adConsentIsGiven)
		{
			GolfAnalytics.Instance.OnGdprPrivacyPolicyAdPermission (adConsentIsGiven);
		}

		public void TrackOptionsTargetedAdsAllowed ()
		{
			GolfAnalytics.Instance.OnGdprOptionsTargetedAdsAllowed ();
		}

		public void TrackUserSawTargetedAdsPopup (bool isRevokingConsent)
		{
			GolfAnalytics.Instance.OnUserSawTargetedAdsPopup (isRevokingConsent);
		}

		public void TrackAdConsentPopupChoice (bool isRevokingConsent, bool adConsentIsGiven)
		{
			GolfAnalytics.Instance.OnAdConsentPopupChoice (isRevokingConsent, adConsentIsGiven);
		}
	}

	public class GameInteractions : GDPRGameInteractions
	{
		public GameInteractions ()
		{
		}

		public void UpdateTargetedAdsConsentChoice (bool adConsentIsGiven)
		{
			// The consent choice is forwarded directly to the video ads manager.
			GolfVideoAds.Instance.SetTargetedAdsConsentState (adConsentIsGiven);
		}

		public bool GetVideoAdsAreEnabled ()
		{
			return GolfVideoAds.Instance.VideoAdsAreEnabled;
		}

		public bool GetInterstitialsAreEnabled ()
		{
			// Interstitials count as enabled only if the ad system enables them and the user has
			// not purchased.
			return GolfVideoAds.Instance.InterstitialsAreEnalbed && !GolfInApps.Instance.UserIsPurchaser;
		}
	}

	#endregion
}
