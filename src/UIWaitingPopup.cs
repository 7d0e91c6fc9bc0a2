/// <summary>
/// Blocks the screen while a video ad request is answered.
/// </summary>
public class UIWaitingPopup : UIPopup
{
}
