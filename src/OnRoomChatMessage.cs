/*
 * Sends and receives room chat messages under the same request type; each received message goes
 * straight to the chat manager.
 */
using System;
using UnityEngine;
using golf;

public class OnRoomChatMessage : BaseCallbackHandler
{
	public OnRoomChatMessage() {
		RegisterEvent (req.type_enum.ROOM_CHAT_MESSAGE, new NetworkEventHandler.EventHandler(Receive));
	}

	public static void Send(string playerId, int chatId, int chatCategory)
    {
		req request = new req();
		request.type = req.type_enum.ROOM_CHAT_MESSAGE;
        room_chat_message message = new room_chat_message();
		// The chat id travels as message_type and the category as message_category, so receivers
		// read them back from those fields.
		message.message_type = chatId;
		message.message_category = chatCategory;
        message.user_id = playerId;
		request.room_chat_message_data = message;
		GolfNetworkManager.Instance.SendRequest (NetworkManager.ConnectionType.Tcp, request);
	}

	private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        room_chat_message data = e.response.room_chat_message_data;

		Manager<ChatManager>.Instance.OnChatReceived( data);
	}
}
