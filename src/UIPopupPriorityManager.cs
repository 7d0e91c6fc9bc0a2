/// <summary>
/// Holds the popups that must wait for the main menu, so they never open over a match or its
/// rewards. UIMain shows them when it appears.
/// </summary>
public class UIPopupPriorityManager
{
    private bool facebookInviteLoginPending;

    /// <summary>
    /// A new session starts with nothing waiting from the previous one.
    /// </summary>
    public void OnSessionStateReceived(golf.session_state data)
    {
        facebookInviteLoginPending = false;
    }

    public void ShowFacebookInviteLogin()
    {
        facebookInviteLoginPending = true;
    }

    public void ShowPendingPopups()
    {
        if (facebookInviteLoginPending)
        {
            facebookInviteLoginPending = false;
            UIManager.Instance.Show<UIFacebookInviteLoginPopup>();
        }
    }
}
