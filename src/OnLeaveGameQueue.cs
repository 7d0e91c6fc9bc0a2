using golf;
using System.Linq;


public class OnLeaveGameQueue : BaseCallbackHandler {
	
	/// <summary>
	/// The same message type is used for the leave request and for the server notice.
	/// </summary>
	public OnLeaveGameQueue ()
    {
        RegisterEvent (req.type_enum.LEAVE_GAME_QUEUE, Receive);
    }

    /// <summary>
    /// Sends a request to the server to be removed from the queue of players waiting for a match
    /// </summary>
    public static void Send()
    {
        req req = new req();
        req.type = req.type_enum.LEAVE_GAME_QUEUE;

        GolfNetworkManager.Instance.SendRequest (NetworkManager.ConnectionType.Tcp, req);
    }

    /// <summary>
    /// Received from server when other peoples leave the queue we were waiting for a match 
    /// </summary>
    void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {

    }

}
