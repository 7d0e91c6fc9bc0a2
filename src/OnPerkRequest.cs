/*
 * Sends CONSUME_PERK_REQUEST over TCP with the perk id as an unsigned value; the registered
 * CONSUME_PERK_RESPONSE handler takes no action on the reply.
 */
using UnityEngine;
using golf;

public class OnPerkRequest : BaseCallbackHandler {
	
    public OnPerkRequest()
    {
        RegisterEvent(golf.req.type_enum.CONSUME_PERK_RESPONSE, Receive);
    }

    public static void Send(int perkId)
    {
        golf.req req = new golf.req();
        req.type = golf.req.type_enum.CONSUME_PERK_REQUEST;

        consume_perk_request perkReq = new consume_perk_request();
        // The cast is unchecked by default, so a negative id wraps, e.g. -1 becomes 4294967295.
        perkReq.perk_id = (uint)perkId;

        req.consume_perk_request_data = perkReq;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {

    }
}
