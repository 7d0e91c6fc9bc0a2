using golf;
using System.Linq;


public class OnMatchRequestDeclined : BaseCallbackHandler {
	
	public OnMatchRequestDeclined ()
    {
        RegisterEvent (req.type_enum.MATCH_REQUEST_DECLINED, Receive);
    }
    
    /// <summary>
    /// Received from server when the friend declines the match request.
    /// </summary>
    void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
		GameManager.Instance.LeaveMatch();

		UIManager.Instance.Hide<UIMatchmaking>();

		UIManager.Instance.HideAll<UIPage>();
		UIManager.Instance.Show<UIMain>();
    }

}
