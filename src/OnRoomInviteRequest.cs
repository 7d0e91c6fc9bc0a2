/*
 * Sends a friend an invite to a room and forwards incoming invites to FriendsManager. The outgoing
 * request is logged, and dropped when the invited user id is empty; an incoming invite becomes a
 * RoomInviteData built from its room id and host id.
 */
using System;
using UnityEngine;

using golf;

public class OnRoomInviteRequest : BaseCallbackHandler
{
	public OnRoomInviteRequest() {
		RegisterEvent (req.type_enum.ROOM_INVITE_REQUEST, new NetworkEventHandler.EventHandler(Receive));
	}

	public static void Send (string roomId, string hostId, string userId)
    {
        Debug.Log("OnRoomInviteRequest ---> roomId " + roomId + " hostId " + hostId + " userId " + userId);
        // Only the invited user id is checked; an empty room or host id is still sent.
        if (string.IsNullOrEmpty(userId))
        {
            Debug.LogError("OnRoomInviteRequest::Send --> empty user id!");
            return;
        }

        room_invite_request data = new room_invite_request ();
        data.room_pid = roomId;
        data.host_id = hostId;
        data.friend_id = userId;

        req request = new req ();
		request.type = req.type_enum.ROOM_INVITE_REQUEST;
		request.room_invite_request_data = data;
		GolfNetworkManager.Instance.SendRequest (NetworkManager.ConnectionType.Tcp, request);
	}

	private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e) {

        // Empty defaults let a message without invite data still reach FriendsManager, with empty
        // ids.
        string roomId = string.Empty;
		string hostId = string.Empty;
		string friendId = string.Empty;

		room_invite_request data = e.response.room_invite_request_data;
		if (data != null) {
			roomId = data.room_pid;
			hostId = data.host_id;
			friendId = data.friend_id;
		}

		//owner sender of the chalenge, the sender
		FriendsManager.Instance.OnRoomInviteReceived(new RoomInviteData(roomId, hostId, hostId));
	}
}
