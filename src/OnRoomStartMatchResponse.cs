/*
 * Answers a room start-match request with accept or decline, attaching the same customization,
 * session id and client version id that OnRoomStartMatchRequest sends; no room id is set and no
 * reply is handled here.
 */
using UnityEngine;
using golf;

public class OnRoomStartMatchResponse : BaseCallbackHandler
{
	public OnRoomStartMatchResponse() {}

	public static void Send (bool isAcceptingRequest)
    {
		room_start_match_response data = new room_start_match_response ();
		data.accept = isAcceptingRequest;
        data.player_customization = GolfPlayerHelper.BuildPlayerCustomization();
        data.session_id = PlayerData.Instance.SessionId;
        data.client_version = ConfigurationManager.Instance.GetClientVersionId(GolfNetworkManager.CLIENT_VERSION);
		
        req request = new req ();
		request.type = req.type_enum.ROOM_START_MATCH_RESPONSE;
		request.room_start_match_response_data = data;
		GolfNetworkManager.Instance.SendRequest (NetworkManager.ConnectionType.Tcp, request);
	}
}
