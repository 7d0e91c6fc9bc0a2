/*
 * Handles PANG replies: the TCP message's pang data goes to GolfNetworkManager.UpdateRTT, while
 * the UDP variant reads an id at offset 1 and does nothing further.
 */
using UnityEngine;
using System;
using golf;

public class OnPang : BaseCallbackHandler {

	public OnPang ()
   	{
		RegisterEvent(golf.req.type_enum.PANG, Receive);
	}
	/// <summary>
	/// Pang method updates the client ping
	/// </summary>
	void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        GolfNetworkManager.Instance.UpdateRTT(e.response.pang_data);
    }

	public static void ReceiveUdp (byte[] byteArray)
	{
		int id = BitConverter.ToInt32(byteArray, 1);
	}
}
