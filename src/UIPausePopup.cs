/// <summary>
/// Opened by the in-game exit button or Back. The match goes on behind it (it is online), so it
/// only offers resume, options and quit.
/// </summary>
public class UIPausePopup : UIPopup
{
    public void Signal_OnBtResumeRelease()
    {
        if (IsAnimating)
            return;

        UIManager.Instance.Hide<UIPausePopup>();
    }

    public void Signal_OnBtOptionsRelease()
    {
        if (IsAnimating)
            return;

        UIManager.Instance.Show<UIOptionsInGamePopup>();
    }

    public void Signal_OnBtQuitRelease()
    {
        if (IsAnimating)
            return;

        UIManager.Instance.Show<UIQuitPopupInGame>();
    }

    public override void OnBackButton()
    {
        Signal_OnBtResumeRelease();
    }
}
