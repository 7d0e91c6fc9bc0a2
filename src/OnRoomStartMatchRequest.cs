/*
 * Sends a request to start a match in a friend room, and passes start requests from other users to
 * FriendsManager. The outgoing request carries the local user id, the player's customization, the
 * session id and the client version id for GolfNetworkManager.CLIENT_VERSION.
 */
using System;
using UnityEngine;
using golf;

public class OnRoomStartMatchRequest : BaseCallbackHandler
{
	public OnRoomStartMatchRequest() {
		RegisterEvent (req.type_enum.ROOM_START_MATCH_REQUEST, new NetworkEventHandler.EventHandler(Receive));
	}

	public static void Send (string roomId, int tierId)
    {
		room_start_match_request data = new room_start_match_request ();
        data.user_id = PlayerData.Instance.CoreDetails.Id;
        data.room_pid = roomId;
        data.player_customization = GolfPlayerHelper.BuildPlayerCustomization();
        data.session_id = PlayerData.Instance.SessionId;
        data.client_version = ConfigurationManager.Instance.GetClientVersionId(GolfNetworkManager.CLIENT_VERSION);
		
        req request = new req ();
		request.type = req.type_enum.ROOM_START_MATCH_REQUEST;
		request.room_start_match_request_data = data;
		GolfNetworkManager.Instance.SendRequest (NetworkManager.ConnectionType.Tcp, request);
	}
		
	private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e) {

		room_start_match_request data = e.response.room_start_match_request_data;
		// The sending user's id is treated as the host; FriendsManager receives only the room id
		// and that host id.
		string roomId = data.room_pid;
		string hostId = data.user_id;
        golf_player playerInfo = data.player_customization;
		ulong sessionId = data.session_id;
		int clientVersion = data.client_version;
        FriendsManager.Instance.OnRoomStartMatchReceived(roomId, hostId);
	}
}
