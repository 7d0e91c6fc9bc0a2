/// <summary>
/// Asks before leaving a running match; leaving counts as a quit for the others.
/// </summary>
public class UIQuitPopupInGame : UIPopup
{
    public void Signal_OnBtConfirmRelease()
    {
        if (IsAnimating)
            return;

        UIManager.Instance.Hide<UIQuitPopupInGame>();
        UIManager.Instance.Hide<UIPausePopup>();
        // The fade covers the unload; an interstitial may play when one is due.
        GameManager.Instance.QuitGame(true, true);
    }

    public void Signal_OnBtCancelRelease()
    {
        if (IsAnimating)
            return;

        UIManager.Instance.Hide<UIQuitPopupInGame>();
    }

    public override void OnBackButton()
    {
        Signal_OnBtCancelRelease();
    }
}
