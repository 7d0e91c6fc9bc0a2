using UnityEngine.UI;

/// <summary>
/// Asks a guest to sign in with Facebook (from the friends tab or after a configured level). The
/// bonus text shows the configured Facebook bonus.
/// </summary>
public class UIFacebookInviteLoginPopup : UIPopup
{
    public Text TfTitle;
    public Text TfDescription;
    public Text TfLoginLabel;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        TfTitle.text = LocalizationManager.Instance.GetLocaleString("fb_login_invite_title");
        int bonusCash = ConfigurationManager.Instance.GeneralConfigs.GetIntValue("facebookBonusCash", 0);
        TfDescription.text = LocalizationManager.Instance.GetLocaleString("menu_login_fb_prize").Replace("$", bonusCash.ToString());
        TfLoginLabel.text = LocalizationManager.Instance.GetLocaleString("menu_facebook");

        // Shown once per level (FacebookInviteLogin.OnMatchWon).
        FacebookInviteLogin.Instance.SetFacebookInviteLoginAlreadyShown(PlayerData.Instance.ActivityDetails.Level);
    }

    /// <summary>
    /// As on the social page: only a guest with a live connection signs in.
    /// </summary>
    public void Signal_OnLoginRelease()
    {
        if (IsAnimating)
            return;

        UIManager.Instance.Hide<UIFacebookInviteLoginPopup>();
        if (LoginManager.Instance.PlayerLoginData.realm == default(golf.create_session.realm_enum) && GolfNetworkManager.Instance.IsConnected())
        {
            LoginManager.Instance.LoginWithFacebook();
            UIManager.Instance.Show<UIWaitConnectPopup>();
        }
    }

    public void Signal_OnCloseRelease()
    {
        if (IsAnimating)
            return;

        UIManager.Instance.Hide<UIFacebookInviteLoginPopup>();
    }

    public override void OnBackButton()
    {
        Signal_OnCloseRelease();
    }
}
