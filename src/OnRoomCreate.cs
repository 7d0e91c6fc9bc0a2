/*
 * Requests a new room and reports the outcome to one pending callback; Receive is called by
 * OnRoomResponse when a ROOM_CREATE response arrives.
 */
using System;
using UnityEngine;
using golf;

public class OnRoomCreate: BaseCallbackHandler
{
	public OnRoomCreate() {}

	/// <summary>
	/// Holds only the latest Send's callback; a second Send before the reply replaces the first.
	/// </summary>
	private static Action<bool, string> receiveCallback = null;

	public static void Send (Action<bool, string> callback)
	{
        receiveCallback = callback;
		req request = new req ();
		request.type = req.type_enum.ROOM_CREATE;
		request.room_create_data = new room_create ();
		GolfNetworkManager.Instance.SendRequest (NetworkManager.ConnectionType.Tcp, request);
	}

    public static void Receive(room_response data)
    {
		// With a null response the callback gets false and an empty room id.
		bool result = false;
        string roomId = string.Empty;

		if(data != null)
		{
            result = data.result == room_response.result_enum.OK;

			if (data.room_pid != null)
			{
                roomId = data.room_pid;
			}
		}

		if (receiveCallback != null)
		{
            receiveCallback(result, roomId);
		}

		// Cleared after each reply, so a later response does not call the same callback again.
		receiveCallback = null;
	}
}
