/*
 * Tells the server over TCP that the local player, identified by PlayerData.Instance.Id, leaves
 * the given room; no reply is handled here.
 */
using UnityEngine;
using golf;

public class OnRoomLeave : BaseCallbackHandler
{
    public OnRoomLeave() {}

    public static void Send(string roomId)
    {
		room_leave data = new room_leave ();
        data.user_id = PlayerData.Instance.Id;
        data.room_pid = roomId;
		
		req request = new req ();
		request.type = req.type_enum.ROOM_LEAVE;
		request.room_leave_data = data;
		GolfNetworkManager.Instance.SendRequest (NetworkManager.ConnectionType.Tcp, request);
	}
}
