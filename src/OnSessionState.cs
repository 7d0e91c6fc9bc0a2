/*
 * Handles the server's session state, the message that completes login. It marks the session
 * started and starts TCP ping logic, then either switches a guest to Facebook login and stops, or
 * hides the network popup and feeds the session data to the player, friends, shop, configuration,
 * ads, tutorial and other managers before moving the game to the menu. The static previousUserId
 * carries the last user id across sessions to tell a new user from a reconnect.
 */
using System;
using UnityEngine;
using golf;

public class OnSessionState : BaseCallbackHandler
{
    /// <summary>
    /// Empty until the first handled session state, so an empty value marks the first session of
    /// the process.
    /// </summary>
    private static string previousUserId = string.Empty;

	public OnSessionState() {
		RegisterEvent (req.type_enum.SESSION_STATE, new NetworkEventHandler.EventHandler(Receive));
	}
	
	private void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        LoginManager.Instance.SetState(LoginManager.State.SessionStarted);
        GolfNetworkManager.Instance.StartTcpPingPangLogic();

		// Returning here also skips updating previousUserId, so the next session state still
		// compares against the user from before the upgrade.
		if (LoginManager.Instance.DoFbLoginAtNextSessionState) {
			LoginManager.Instance.UpgradeGuestToFacebookAndLogin();
			return;
		}

		if(GolfNetworkManager.Instance.networkPopupActive) {
			GolfNetworkManager.Instance.networkPopupActive = false;
			UIManager.Instance.Hide<UINetworkPopup>();
		}
		
        session_state data = e.response.session_state_data;

        UIManager.Instance.UIPopupPriorityManager.OnSessionStateReceived(data);
		
		// Update Server data (version, cluster)
		GolfNetworkManager.Instance.CurrentServerData.SetProps(data.server_props);

        // Example: previous "" and new "u1" gives first session and changed, but not
        // new-for-new-user; previous "u1" and new "u2" sets all but first; "u1" again sets none.
        bool hasPlayerChanged = !previousUserId.Equals(data.user_id);
        bool isFirstSessionEver = string.IsNullOrEmpty(previousUserId);
        bool isNewSessionForNewUser = !isFirstSessionEver && hasPlayerChanged;
        previousUserId = data.user_id;

        //For iOS OneStore purchase status wait loop count
        GolfNetworkManager.Instance.iOSFirstTimeCounter = 3;

        LoginManager.Instance.UpdateToken(data.authentication_token);

        Manager<ClubsManager>.Get().initialize();
        Manager<BallPowerManager>.Get().initialize();
        PlayerData.Instance.Initialize(data);
        LoginDates.OnSessionState();

        FriendsManager.Instance.OnSessionStateReceived(isNewSessionForNewUser);

        OnGetUserInfo.SendPlayerInfoRequest();

        FriendsRemoteNotifications.Analyze();

        if (LoginManager.Instance.PlayerLoginData.realm == create_session.realm_enum.FACEBOOK)
        {
            OnGetFriends.Send();
        }

        FriendsManager.Instance.NotificationSettings.UpdateSettings(data.settings);

		GameManager.Instance.ThePlayer.InitializeThePlayer(0, data.user_display_name);
		
		FreeCoinsDataHandler.Instance.UpdateData(data.free_bonus_status);
		
		Manager<BoxesManager>.Instance.InitTimedBoxes(data.user_timed_bags);
        Manager<DealsManager>.Instance.SetupDeals(data.shop_deal_status);
        Manager<CustomizationDataHolder>.Get().ReadPlayerDataFromServer(data);

        ConfigurationManager.Instance.OnSessionStateReceived(data.latest_configuration);

        GameManager.Instance.SessionStateArrived = true;

        GolfInApps.Instance.OnSessionStateReceived(data.is_paying_customer);

        GolfABTests.Instance.TreatABTestData(data.user_abtests);
		
		GolfNewsfeed.Instance.OnConnectionStateChanged();

        // Promotions run only when the user id differs from the last session state, which includes
        // the first one.
        if (hasPlayerChanged)
        {
            GolfPromotions.Instance.TriggerOnSessionStateEvents(isFirstSessionEver);
        }

        GolfVideoAds.Instance.OnDataFromSessionStateReceived(data.video_ads_status);

        StageManager.Instance.OnSessionStateReceived();

        TutorialManager.Instance.SessionStart(data.tutorial_data.index, data.tutorial_data.completed_states);

        GolfAnalytics.Instance.OnSessionStateReceived();

        GolfGDPR.Instance.OnSessionStateReceived(data);

        GolfRateIt.Instance.OnSessionState(data.rate_it_enabled);

		UIManager.Instance.Get<UIHeader>().UpdateCurrency();

        // The menu state is entered last, after all the calls above have received their session
        // data.
        GameManager.Instance.State.ChangeState(GameState.GameStateTypes.Menu);
	}
}
