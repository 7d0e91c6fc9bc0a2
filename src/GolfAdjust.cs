/*
 * Sends purchase and progress milestones to Adjust through the base manager's implementation.
 * PlayerPrefs keeps purchase and match counters, the last tracked level and one-time flags, so
 * threshold and first-time events persist across sessions. Store validation outcomes arrive
 * through the Game_ overrides. A passed validation resolves price and currency from GolfInApps,
 * then goes to TrackValidatedPurchase. That method reports the base purchase and, for the first
 * three purchases, an ordered deposit event.
 */
using UnityEngine;
using System.Collections.Generic;
using Mit_AdJust;
using Mit_InApps;

public class GolfAdjust : AdjustManager
{
	private const string pprefsKey_purchaseOrder = "ppk_adj_purchase_order";
	private const string pprefsKey_lastTrackedLevel = "ppk_adj_last_level";
	private const string pprefsKey_numPlayedMatched = "ppk_adj_num_played_matches";
	private const string pprefsKey_hasSentTutorial = "ppk_adj_has_sent_tutorial";
	private const string pprefsKey_hasSentFBLogin = "ppk_adj_has_sent_fb_login";
	private const string pprefsKey_hasSentChallenge = "ppk_adj_has_sent_challenge";

	/// <summary>
	/// Only levels in this list can send a reached_level event.
	/// </summary>
	private List<int> trackableLevels;			// to avoid sending levels events for very high levels
	/// <summary>
	/// A match event is sent only when the running total equals one of these counts exactly.
	/// </summary>
	private List<int> trackablePlayedMatches;

	public GolfAdjust () : base ()
	{
		trackableLevels = new List<int>{ 2, 3, 5, 10, 20 };		// 10 and 20 for winback campaigns
		trackablePlayedMatches = new List<int>{ 10, 20, 50, 100, 500, 1000 };
	}

	public static new GolfAdjust Instance {
		get { return (GolfAdjust)AdjustManager.instance; }
	}

	private void Awake ()
	{
		base.Awake ();
	}

	#region Custom tracking

	public void TrackValidatedPurchase (string currencyCode, double price)
	{
		base.TrackPurchase (currencyCode, price, false);

		// additional tracking
		int purchaseOrder = PlayerPrefs.GetInt (pprefsKey_purchaseOrder, 0);
		// The counter is incremented and saved before the switch. The 1st, 2nd and 3rd validated
		// purchases send first, second and third_deposit. The fourth and later send only the base
		// purchase.
		purchaseOrder++;
		PlayerPrefs.SetInt (pprefsKey_purchaseOrder, purchaseOrder);
		PlayerPrefs.Save ();
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		parameters.Add ("currency_code", currencyCode);
		// Uses the invariant culture, so 4.99 is sent as "4.99" on every device.
		parameters.Add ("amount", price.ToString (System.Globalization.CultureInfo.InvariantCulture)); 

		// Example: a stored order of 2 becomes 3, which selects third_deposit.
		switch (purchaseOrder) {
		case 1:
			implementation.TrackEvent (GetEventToken ("first_deposit"), parameters);
			break;
		case 2:
			implementation.TrackEvent (GetEventToken ("second_deposit"), parameters);
			break;
		case 3:
			implementation.TrackEvent (GetEventToken ("third_deposit"), parameters);
			break;
		}
	}

	public void TrackFailedPurchase (string productId)
	{
		implementation.TrackEvent (GetEventToken ("purchase_failed"));
	}

	public void TrackUnkownPurchase (string productId)
	{
		implementation.TrackEvent (GetEventToken ("purchase_unknown"));
	}

	public void TrackNotVerifiedPurchase (string productId)
	{
		implementation.TrackEvent (GetEventToken ("purchase_not_verified"));
	}

	public void OnTutorialCompleted ()
	{
		// The flag is written on every call, so tutorial_completed is sent once per device's
		// PlayerPrefs, on the first call only.
		bool hasSentTutorialBefore = PlayerPrefs.GetInt (pprefsKey_hasSentTutorial, 0) == 1;
		PlayerPrefs.SetInt (pprefsKey_hasSentTutorial, 1);
		PlayerPrefs.Save ();
		if (!hasSentTutorialBefore) {
			implementation.TrackEvent (GetEventToken ("tutorial_completed"));
		}
	}

	public void OnConnectedToFacebook ()
	{
		bool hasSentFBLoginBefore = PlayerPrefs.GetInt (pprefsKey_hasSentFBLogin, 0) == 1;
		PlayerPrefs.SetInt (pprefsKey_hasSentFBLogin, 1);
		PlayerPrefs.Save ();
		if (!hasSentFBLoginBefore) {
			implementation.TrackEvent (GetEventToken ("connected_to_facebook"));
		}
	}

	public void OnLevelUpdate (int level)
	{
		int lastTrackedLevel = PlayerPrefs.GetInt (pprefsKey_lastTrackedLevel, 0);
		// Both checks must pass. After level 3 is tracked, reaching 5 sends reached_level_5 and
		// stores 5. A later 4 fails the first check. Level 7 fails the list check, and the stored
		// level stays 5.
		if (level > lastTrackedLevel && CanTrackLevel (level)) {
			implementation.TrackEvent (GetEventToken ("reached_level_" + level));
			PlayerPrefs.SetInt (pprefsKey_lastTrackedLevel, level);
			PlayerPrefs.Save ();
		}
	}

	private bool CanTrackLevel (int level)
	{
		return trackableLevels.Contains (level);
	}

	public void OnMatchPlayed ()
	{
		// Every call adds one and saves it, but the event fires only on exact thresholds. The 50th
		// match sends played_matches_50, and the 51st sends nothing.
		int lastTrackedNumMatchesPlayed = PlayerPrefs.GetInt (pprefsKey_numPlayedMatched, 0);
		lastTrackedNumMatchesPlayed++;
		PlayerPrefs.SetInt (pprefsKey_numPlayedMatched, lastTrackedNumMatchesPlayed);
		PlayerPrefs.Save ();
		if (CanTrackNumMatchesPlayed (lastTrackedNumMatchesPlayed)) {
			implementation.TrackEvent (GetEventToken ("played_matches_" + lastTrackedNumMatchesPlayed));
		}
	}

	private bool CanTrackNumMatchesPlayed (int totalMatchesPlayed)
	{
		return trackablePlayedMatches.Contains (totalMatchesPlayed);
	}

	public void OnPlayWithFriendChallengeSent ()
	{
		// Same once-only flag pattern as the tutorial and Facebook events.
		bool hasSentChallengeBefore = PlayerPrefs.GetInt (pprefsKey_hasSentChallenge, 0) == 1;
		PlayerPrefs.SetInt (pprefsKey_hasSentChallenge, 1);
		PlayerPrefs.Save ();
		if (!hasSentChallengeBefore) {
			implementation.TrackEvent (GetEventToken ("sent_first_friend_challenge"));
		}
	}

	public void OnVideoAdsWatched ()
	{
		implementation.TrackEvent (GetEventToken ("video_ads"));
	}

	public void OnInterstitialWatched ()
	{
		implementation.TrackEvent (GetEventToken ("interstitial"));
	}

	#endregion

	#region Game interactions

	protected override void Game_OnValidationStatePassed (string productId)
	{
		// The product id header is stripped before the store lookups, which use the bare id.
		string sanitizedProductId = InAppManager.RemoveProductIdHeader (productId);
		double price = GolfInApps.Instance.GetLocalizedNumericPrice (sanitizedProductId);
		string currencyCode = GolfInApps.Instance.GetCurrencyCode (sanitizedProductId);
		TrackValidatedPurchase (currencyCode, price);
	}

	protected override void Game_OnValidationStateFailed (string productId)
	{
		// The failed, unknown and not-verified outcomes each send one fixed event token.
		TrackFailedPurchase (productId);
	}

	protected override void Game_OnValidationStateUnknown (string productId)
	{
		TrackUnkownPurchase (productId);
	}

	protected override void Game_OnValidationStateNotVerified (string productId)
	{
		TrackNotVerifiedPurchase (productId);
	}

	#endregion
}
