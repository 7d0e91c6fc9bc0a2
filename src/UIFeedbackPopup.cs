using UnityEngine.UI;

/// <summary>
/// A message with a title and one button, each text given as a localization key.
/// </summary>
public class UIFeedbackPopup : UIPopup
{
    public Text tfTitle;
    public Text tfDescription;
    public Text tfButton;

    public void Setup(string titleKey, string descriptionKey, string buttonKey)
    {
        tfTitle.text = LocalizationManager.Instance.GetLocaleString(titleKey);
        tfDescription.text = LocalizationManager.Instance.GetLocaleString(descriptionKey);
        tfButton.text = LocalizationManager.Instance.GetLocaleString(buttonKey);
    }
}
