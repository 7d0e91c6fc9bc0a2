/*
 * Login screen shown over the shared background. It hides the header and footer, fills its labels
 * from localization and sends the Facebook and guest buttons to LoginManager only while
 * inputEnabled is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoginPage : UIPage
{
	private UIManager uiManager;

	public Text tfLoginInvite;

	public Text tfLoginFacebookLabel;

	public Text tfPlayAsGuestLabel;

	public Text tfPracticeOfflineLabel;

	public Button LoginFacebookButton;

	public Button PlayAsGuestButton;

	public Button PracticeOfflineButton;

	private UISharedBackground backGround;

	private bool inputEnabled = true;

	protected override void InvokeShowStart()
	{
		base.InvokeShowStart();
		uiManager = UIManager.Instance;
		UINetworkPopup uINetworkPopup = uiManager.Get<UINetworkPopup>();
		if (backGround == null)
		{
			backGround = UIManager.Instance.Get<UISharedBackground>();
		}
		backGround.SkipAnimation = true;
		UIManager.Instance.Show<UISharedBackground>();
		// Input is enabled again on every show.
		inputEnabled = true;
		// While a network popup is visible, the invite and both login buttons are hidden; the
		// offline button is hidden in every case.
		bool flag = uINetworkPopup != null && uINetworkPopup.gameObject.activeSelf;
		tfLoginInvite.text = LocalizationManager.Instance.GetLocaleString("login_title");
		tfLoginFacebookLabel.text = LocalizationManager.Instance.GetLocaleString("login_facebook");
		tfPlayAsGuestLabel.text = LocalizationManager.Instance.GetLocaleString("login_play_as_guest");
		tfLoginInvite.gameObject.SetActive(!flag);
		LoginFacebookButton.gameObject.SetActive(!flag);
		PlayAsGuestButton.gameObject.SetActive(!flag);
		PracticeOfflineButton.gameObject.SetActive(value: false);
		uiManager.Hide<UIHeader>();
		uiManager.Hide<UIFooter>();
	}

	/// <summary>
	/// An empty override, so hiding this page plays no sound.
	/// </summary>
	public override void PlayHideSound()
	{
	}

	// With no session yet, back asks to quit, as on the main menu.
	public override void OnBackButton()
	{
		GolfBackButton.Instance.QuitGame();
	}

	public void OnBtFacebookLoginRelease()
	{
		if (inputEnabled)
		{
			LoginManager.Instance.LoginWithFacebook();
		}
	}

	public void OnBtGuestLoginRelease()
	{
		if (inputEnabled)
		{
			LoginManager.Instance.LoginAsGuest();
		}
	}

	public void OnBtOfflineRelease()
	{
		if (inputEnabled)
		{
		}
	}
}
