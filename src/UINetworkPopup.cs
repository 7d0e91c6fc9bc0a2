using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player the connection failed (mex is the message) and offers to retry; a banned
/// player gets the ban message and no retry.
/// </summary>
public class UINetworkPopup : UIPopup
{
    public static string mex = string.Empty;

    public Text tfMessage;
    public GameObject BtRetry;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        tfMessage.text = mex;
        BtRetry.SetActive(true);
    }

    public void SetupForBanned()
    {
        tfMessage.text = LocalizationManager.Instance.GetLocaleString("feedback_banned");
        BtRetry.SetActive(false);
    }

    /// <summary>
    /// Back retries, as the retry button does.
    /// </summary>
    public override void OnBackButton()
    {
        Signal_OnRetryRelease();
    }

    public void Signal_OnRetryRelease()
    {
        if (!BtRetry.activeSelf)
        {
            return;
        }
        UIManager.Instance.Hide(this);
        GolfNetworkManager.Instance.TryToLoginToServer(true);
    }
}
