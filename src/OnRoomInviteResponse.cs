/*
 * Accepts or declines a room invite and reports the server's answer to one stored callback, which
 * OnRoomResponse triggers through Receive for ROOM_INVITE responses.
 */
using System;
using UnityEngine;
using golf;

public class OnRoomInviteResponse : BaseCallbackHandler
{
    /// <summary>
    /// Only one callback is pending at a time; Receive clears it after calling it once.
    /// </summary>
    private static Action<bool> receiveCallback = null;

    public OnRoomInviteResponse() {}

    public static void Send(string roomId, bool accept, Action<bool> callback)
    {
        receiveCallback = callback;
        room_invite_response data = new room_invite_response
        {
            accept = accept,
            room_pid = roomId,
            user_id = PlayerData.Instance.CoreDetails.Id
        };

        req request = new req();
        request.type = req.type_enum.ROOM_INVITE_RESPONSE;
        request.room_invite_response_data = data;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, request);
    }

    public static void Receive(bool success)
    {
        if (receiveCallback != null)
        {
            receiveCallback(success);
        }
        receiveCallback = null;
    }
}
