/*
 * Tells the server over TCP that the local client has finished loading the field; the registered
 * FIELD_READY handler takes no action on incoming messages.
 */
using UnityEngine;

public class OnFieldReady : BaseCallbackHandler {   

    public OnFieldReady()
    {
        RegisterEvent(golf.req.type_enum.FIELD_READY, Receive);
    }

    public static void Send()
    {
        golf.req req = new golf.req();
        req.type = golf.req.type_enum.FIELD_READY;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {

    }

}
