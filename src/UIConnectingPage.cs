using UnityEngine.UI;

/// <summary>
/// Shown while the game connects; a reconnection also shows the connecting message.
/// </summary>
public class UIConnectingPage : UIPage
{
    public Text tfMessage;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        tfMessage.text = string.Empty;
    }

    /// <summary>
    /// The back key cannot leave the connecting screen.
    /// </summary>
    public override void OnBackButton()
    {
    }

    public static void ShowConnectingMessage()
    {
        UIConnectingPage page = UIManager.Instance.Show<UIConnectingPage>();
        page.tfMessage.text = LocalizationManager.Instance.GetLocaleString("menu_connecting");
    }
}
