/*
 * SetupAndShow fills the popup's single instance with three localized texts and stores both
 * actions before showing it. Either button goes through Answer, which hides the popup first and
 * then runs the stored action, so an action that calls SetupAndShow again leaves the new popup
 * open.
 */
using System;
using UnityEngine.UI;

/// <summary>
/// A question with yes and no buttons; the answer closes the popup and runs its action.
/// </summary>
public class UIFeedbackButtonsPopup : UIPopup
{
    public Text tfDescription;
    public Text tfYes;
    public Text tfNo;

    private Action onYes;
    private Action onNo;

    public static void SetupAndShow(string descriptionKey, string yesKey, string noKey, Action yesAction, Action noAction)
    {
        UIFeedbackButtonsPopup popup = UIManager.Instance.Get<UIFeedbackButtonsPopup>();
        popup.tfDescription.text = LocalizationManager.Instance.GetLocaleString(descriptionKey);
        popup.tfYes.text = LocalizationManager.Instance.GetLocaleString(yesKey);
        popup.tfNo.text = LocalizationManager.Instance.GetLocaleString(noKey);
        popup.onYes = yesAction;
        popup.onNo = noAction;
        UIManager.Instance.Show(popup);
    }

    public void Signal_OnYesRelease()
    {
        Answer(onYes);
    }

    public void Signal_OnNoRelease()
    {
        Answer(onNo);
    }

    private void Answer(Action action)
    {
        UIManager.Instance.Hide(this);
        // A null action just closes the popup.
        if (action != null)
        {
            action();
        }
    }
}
