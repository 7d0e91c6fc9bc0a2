/*
 * Connects the game to the Goliath analytics backend. Awake starts the native service at once.
 * Start tells GolfAnalytics the instance is ready. Initialize copies the player and session ids
 * into the base manager. SendClientInit posts a client-init event with device state and, for
 * Facebook users, profile fields. The environment is Development for development builds and
 * Production otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using Mit_Facebook;
using Mit_Goliath_Native;
using System;

public class GolfGoliath : GoliathManager
{
	private bool isInitialized;
	private string user_id;
	private string sessionId;

	public GolfGoliath () : base ()
	{ }

	public static new GolfGoliath Instance {
		get { return (GolfGoliath)GoliathManager.instance; }
	}

	public bool IsInitialized {
		get { return isInitialized;}
	}
	
	private void Awake ()
	{
		base.Awake ();
		// The service is started here, but IsInitialized stays false until Initialize runs.
		isInitialized = false;
		GoliathStart (); // Warm up Goliath!
	}

	private void Start ()
	{
		if (GolfAnalytics.Instance != null) {
			GolfAnalytics.Instance.OnGoliathInstanceIsReady ();
		}
	}

	private void OnDestroy ()
	{
		// Clears the shared instance so Instance returns null after destruction.
		instance = null;
	}

	public void Initialize ()
	{
		// If PlayerData isn't ready, both ids are empty strings and IsInitialized still becomes
		// true. Calling again later replaces them.
		sessionId = GetSessionId ();
		user_id = GetUserId ();
		base.SetUserId (user_id);
		base.SetSessionId (sessionId);
		isInitialized = true;
	}

	public void SendClientInit (bool isFacebookUser)
	{
		string fbUserId = string.Empty;
		string fbToken = string.Empty;
		string gender = string.Empty;
		string birthday = string.Empty;
		string email = string.Empty;
		// Non-Facebook users send empty strings for every profile field.
		if (isFacebookUser) {
			fbUserId = GolfFacebook.Instance.UserId;
			fbToken = GolfFacebook.Instance.TokenForBusiness;
			gender = GolfFacebook.Instance.UserDetails.Gender;
			birthday = GolfFacebook.Instance.UserDetails.Birthday;
			email= GolfFacebook.Instance.UserDetails.Email;
		}

		// user_id and sessionId come from the last Initialize call; until then both are null.
		base.PostClientInitEvent (PluginsUtils.AreNotificationsEnabled (),
		                          PluginsUtils.GetRemoteNotificationToken (),
		                          fbUserId,
		                          fbToken,
		                          birthday,
		                          gender,
		                          PluginsUtils.IsJailbroken,
		                          user_id,
		                          sessionId);
	}

	#region GoliathManager implementation

	protected override GoliathManager.Environment GetEnvironment ()
	{
		if (PluginsUtils.IsDevelopmentBuild ()) {
			return GoliathManager.Environment.Development;
		}
		return GoliathManager.Environment.Production;
	}

	#endregion


	private string GetUserId ()
	{
		return PlayerData.Instance.DataAreReady ? PlayerData.Instance.Id : string.Empty;
	}

	private string GetSessionId ()
	{
		return PlayerData.Instance.DataAreReady ? PlayerData.Instance.SessionId.ToString () : string.Empty;
	}

	private void LogEvent (string name, Dictionary<string, object> parameters)
	{
		string fullEvent = "Event " + name + System.Environment.NewLine;
		foreach (var item in parameters) {
			fullEvent += item.Key + " -> " + item.Value + System.Environment.NewLine;
		}
	}

	[System.Diagnostics.Conditional ("UNITY_EDITOR")]
	[System.Diagnostics.Conditional ("MIT_DEBUG")]
	private static void Log (string logStr)
	{
	}
}
