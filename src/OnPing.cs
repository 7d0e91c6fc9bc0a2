/*
 * Sends ping requests and registers no receive handler. Over TCP it sends a PING_R message
 * carrying the ping id and the last raw RTT, which is set in both the ping data and the message's
 * rtt_data. Over UDP it sends a five-byte packet: one payload type byte followed by the 4-byte
 * ping id.
 */
using UnityEngine;
using System;
using golf;
using System.Linq;
/// <summary>
/// Data managed by the server to calculate the client ping
/// </summary>

public class OnPing : BaseCallbackHandler {

	public OnPing()
    {
	}
	/// <summary>
	/// Sends a ping request for the client current connection
	/// </summary>
	public static void Send(NetworkManager.ConnectionType type, int pingId_RTT , float lastRTT_Raw)
	{
        // Any other connection type matches no case, and nothing is sent.
        switch(type)
        {
            case NetworkManager.ConnectionType.Tcp :
                ping data = new ping();
            data.id = pingId_RTT;
            
            data.player_rtt = (double)lastRTT_Raw;
            
            req req = new req();
        	req.type = req.type_enum.PING_R;
        	req.ping_data = data;
            req.rtt_data = (double)lastRTT_Raw;
            
            GolfNetworkManager.Instance.SendRequest(type, req);
                break;

            case NetworkManager.ConnectionType.Udp :
                byte[] payloadType = { (byte)11 };
                byte[] id = BitConverter.GetBytes(pingId_RTT);
                var combinedBytes = payloadType.Concat(id);
                GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Udp, combinedBytes.ToArray());
                break;
        }

	}
}
