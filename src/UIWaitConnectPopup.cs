/// <summary>
/// Blocks the screen while a Facebook login is under way.
/// </summary>
public class UIWaitConnectPopup : UIPopup
{
}
