/*
 * Receives each ROOM_RESPONSE message and routes it by the request it answers. Room creation and
 * invite answers go to the static Receive methods of OnRoomCreate and OnRoomInviteResponse, an
 * aborted start-match goes to the challenges state, and the other kinds pass without action.
 */
using System;
using UnityEngine;
using golf;

public class OnRoomResponse: BaseCallbackHandler
{
    public OnRoomResponse() {
		RegisterEvent (req.type_enum.ROOM_RESPONSE, new NetworkEventHandler.EventHandler(Receive));
	}
	
	private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e) {

		room_response data = e.response.room_response_data;

		switch (data.type) {

			case room_response.response_to_enum.ROOM_CREATE:
			{
                OnRoomCreate.Receive(data);
				break;
			}

			case room_response.response_to_enum.ROOM_ENTER:
			{
				break;
			}

			case room_response.response_to_enum.ROOM_INVITE:
			{
                // The invite callback only sees OK versus anything else; every other result code
                // becomes false.
                OnRoomInviteResponse.Receive(data.result == room_response.result_enum.OK);
				break;
			}

			case room_response.response_to_enum.ROOM_LEAVE:
			{
				break;
			}

			case room_response.response_to_enum.ROOM_START_MATCH:
			{
                // Any start-match result other than GAME_ABORTED is ignored here.
                if (data.result == room_response.result_enum.GAME_ABORTED)
                {
                    FriendsManager.Instance.Challenges.OnRoomStartMatchAborted();
                }
				break;
			}

			case room_response.response_to_enum.ROOM_START_MATCH_RECEIVED:
			{
				break;
			}

			case room_response.response_to_enum.ROOM_STATUS_CHANGED:
			{
				break;
			}

			case room_response.response_to_enum.ROOM_TIER_CHANGED:
			{
				break;
			}

		}
	}
}
