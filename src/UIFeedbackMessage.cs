using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message that closes itself after Duration seconds.
/// </summary>
public class UIFeedbackMessage : UIPopup
{
    public Text tfMessage;
    public float Duration = 3f;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        StopAllCoroutines();
        StartCoroutine(HideDelayed());
    }

    /// <summary>
    /// With localize the message is a localization key, else the text itself.
    /// </summary>
    public void Setup(string message, bool localize)
    {
        tfMessage.text = localize ? LocalizationManager.Instance.GetLocaleString(message) : message;
    }

    private IEnumerator HideDelayed()
    {
        yield return new WaitForSeconds(Duration);
        UIManager.Instance.Hide(this);
    }
}
