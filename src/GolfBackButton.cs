/*
 * Handles the device back key for the game. The newsfeed board is closed first if showing;
 * otherwise the press goes to the UI manager. Quit dialog texts come from localization, and
 * choosing quit stops the Goliath session.
 */
using UnityEngine;

public class GolfBackButton : BackButtonManager
{
	public GolfBackButton ()
	{
	}

	public static new GolfBackButton Instance {
		get { return (GolfBackButton)BackButtonManager.instance; }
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
	}

	protected override void HandleBackKeyPressed ()
	{
		// An open newsfeed consumes the press, and UIManager never sees it.
		if (GolfNewsfeed.Instance != null && GolfNewsfeed.Instance.IsShowingNewsfeed) {
			GolfNewsfeed.Instance.DismissBoard ();
			return;
		}
		
		// With no UIManager the press is ignored.
		if (UIManager.Instance == null) {
			return;
		}
		UIManager.Instance.HandleBackButton ();
	}

	protected override bool InputAreDisabled ()
	{
		return false;
	}

	protected override bool ShouldSkipUpdate ()
	{
		return true;
	}

	protected override void SetInputDisabled (bool isDisabled)
	{
	}


	protected override string GetQuitConfirmText ()
	{
		return LocalizationManager.Instance.GetLocaleString ("feedback_backbutton_quit_confirm");
	}

	protected override string GetQuitNoText ()
	{
		return LocalizationManager.Instance.GetLocaleString ("menu_no");
	}

	protected override string GetQuitYesText ()
	{
		return LocalizationManager.Instance.GetLocaleString ("menu_yes");
	}

	protected override void OnQuitChosen ()
	{
		// Stops Goliath when the player confirms quitting.
		GolfGoliath.Instance.GoliathStop ();
	}

	[System.Diagnostics.Conditional ("UNITY_EDITOR")]
	[System.Diagnostics.Conditional ("MIT_DEBUG")]
	private static void Log (string logStr)
	{
	}
}
