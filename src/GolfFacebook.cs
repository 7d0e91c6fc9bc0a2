/*
 * Adapts the shared Facebook manager to the game. Login calls store a one-shot callback, which the
 * login result fires with a success flag. Initialization and login outcomes are reported to
 * GolfAnalytics. Friend invites filter the returned ids before reporting to analytics and the
 * social page. The object is kept alive across scene loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mit_Facebook;

public class GolfFacebook : FacebookManager
{
	private Action<bool> loginAction;
	private Action callbackrequestPermission;
	private string feedPageLink = string.Empty;
	private string feedLinkName = string.Empty;
		
	private string feedPictureLink = string.Empty;
	private string loginPermission = string.Empty;

	public GolfFacebook ()
	{ }

	public static new GolfFacebook Instance {
		get { return (GolfFacebook)FacebookManager.instance; }
	}

	private void Awake ()
	{
		base.Awake ();

		// keep alive across scenes
		if (this.transform.parent != null) {
			DontDestroyOnLoad (this.transform.parent.gameObject);
		} else {
			DontDestroyOnLoad (this.gameObject);
		}

		SetFeedOptions (feedPageLink, feedLinkName, feedPictureLink);
	}

	protected override void OnInitializationResult (Utils.InitializationResult result)
	{
		switch (result) {
		case Utils.InitializationResult.Success:
			GolfAnalytics.Instance.OnFacebookLogin (true);
			break;
		// Results not listed in these cases send nothing to analytics.
		case Utils.InitializationResult.FailedForEncriptionKey:
		case Utils.InitializationResult.FailedForMissingKey:
			GolfAnalytics.Instance.OnFacebookLogin (false);
			break;
		}
	}

	#region new API

	public void LogIn (Action<bool> callback)
	{
		SaveLoginAction (callback);
		LogIn ();
	}

	public void LogIn (Action<bool> callback, string permission){
		SaveLoginAction (callback);
		LogIn (permission);
	}

	protected override void OnLoginResult (Utils.LoginResult result, string message)
	{
		// The caller's callback runs before the analytics report.
		TriggerLoginAction (result);
		switch (result) {
		case Utils.LoginResult.Success:
			GolfAnalytics.Instance.OnFacebookLogin (true);
			break;
		case Utils.LoginResult.FailedWithError:
		case Utils.LoginResult.FailedWithParsingErrorOnTokenExpiration: 
			GolfAnalytics.Instance.OnFacebookLogin (false);
			break;
		}
	}

	private void SaveLoginAction (Action<bool> callback)
	{
		// A null callback leaves an earlier pending callback in place, so that one fires on the
		// next login result.
		if (callback != null) {
			loginAction = callback;
		}
	}

	private void TriggerLoginAction (Utils.LoginResult result)
	{
		if (loginAction != null) {
			// The callback gets true only for Success. The field is then cleared, so each stored
			// callback fires at most once.
			loginAction ((result == Utils.LoginResult.Success));
		}
		loginAction = null;
	}

	public void LogOut ()
	{
		base.LogOut ();
	}

	public void InviteFriends ()
	{
		string title = LocalizationManager.Instance.GetLocaleString ("facebook_invite_title");
		string message = LocalizationManager.Instance.GetLocaleString ("facebook_invite_msg");

		// The connection timeout is off while the invite dialog is open and is turned back on
		// first thing in its callback.
		OnTimeOutState.DisableConnectionTimeout ();

		base.InviteFriends (title, message, (bool success, string requestId, List<string> invitedIds) => {
			OnTimeOutState.EnableConnectionTimeout ();
			int invitedLength = 0;
			if (invitedIds != null) {
				invitedLength = invitedIds.Count;
			}
			List<string> validInvitedIds = new List<string> ();

			// Null or empty ids are dropped: ["a", "", "b"] gives two valid ids.
			for (int i = 0; i < invitedLength; i++) {
				if (string.IsNullOrEmpty (invitedIds [i])) {
					continue;
				}
				validInvitedIds.Add (invitedIds [i]);
			}
			int validInvitedLength = validInvitedIds.Count;

			// Analytics needs success, a request id and at least one valid id. The social page
			// below is told in every case.
			if (success && !string.IsNullOrEmpty (requestId) && validInvitedLength > 0) {
				Dictionary<string, object> customParams = new Dictionary<string, object> ();
				customParams.Add ("friendsCount", validInvitedLength);

				GolfAnalytics.Instance.OnFacebookInviteSent (validInvitedLength);
			}
			// The social page keeps the invited friends, whose joining later pays the referral reward.
			UIManager.Instance.Get<UISocialPage> ().SpamInviteRequestSent (success, validInvitedIds);
		
		});
	}

	public static void SafeFeed (string feedMessage, Action<bool> callback)
	{
		if (Instance == null) {
			return;
		}
		// With no instance or no login, nothing is posted and the callback is never called.
		if (Instance.IsLoggedIn) {
			Instance.Feed (feedMessage, (bool success) => {
				callback (success);
			});
		}			
	}

	#endregion

	#region Game interactions

	protected override void Game_OnInvitableFriendsParsingFinished ()
	{
	}

	public void RequestPermission (Action callback, string permissionRequest)
	{
		loginPermission = permissionRequest;
		callbackrequestPermission = callback;
	}
	#endregion

	[System.Diagnostics.Conditional ("UNITY_EDITOR")]
	[System.Diagnostics.Conditional ("MIT_DEBUG")]
	private void Log (string logStr)
	{
	}
}
