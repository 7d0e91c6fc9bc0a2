/*
 * Sends a UDP handshake request over the connection type the caller chooses, either with a token
 * or with an address and port and an empty token. Both overloads do nothing when no
 * GolfNetworkManager instance exists.
 */
using System;
using UnityEngine;
using golf;

public class OnUdpHandshake : BaseCallbackHandler
{
	public OnUdpHandshake() {
		RegisterEvent (req.type_enum.UDP_HANDSHAKE, new NetworkEventHandler.EventHandler(Receive));
	}

    public static void Send(NetworkManager.ConnectionType type, string udpToken)
    {
        if (GolfNetworkManager.Instance != null)
        {
            udp_handshake handshake = new udp_handshake();
            handshake.token = udpToken;
            req request = new req();
            request.type = req.type_enum.UDP_HANDSHAKE;
            request.udp_handshake_field = handshake;
            GolfNetworkManager.Instance.SendRequest(type, request);
        }
    }

    public static void Send(NetworkManager.ConnectionType type, string address, int port) {
		if (GolfNetworkManager.Instance != null) {
			udp_handshake handshake = new udp_handshake();
            // The token is set to empty rather than left unset, so this form carries only the
            // endpoint.
            handshake.token = string.Empty;
			handshake.ipAddress = address;
			handshake.port = port;
            req request = new req();
			request.type = req.type_enum.UDP_HANDSHAKE;
			request.udp_handshake_field = handshake;
			GolfNetworkManager.Instance.SendRequest (type, request);
		}
	}

	private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e) {
		
	}
}
