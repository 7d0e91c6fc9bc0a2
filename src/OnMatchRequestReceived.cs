using golf;
using System.Linq;



public class OnMatchRequestReceived : BaseCallbackHandler {
	
	public OnMatchRequestReceived ()
    {
        RegisterEvent (req.type_enum.MATCH_REQUEST, Receive);
    }
    
    /// <summary>
    /// Received from server when a friend sends a match request
    /// </summary>
    void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
		// The request data is read but not acted on.
		golf.match_request friendRequest = e.response.match_request_data;
    }

}
