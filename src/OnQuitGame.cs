/*
 * Announces over TCP that the local player quits a game, and removes remote players when the
 * server reports that they left.
 */
using System;
using UnityEngine;
using golf;

public class OnQuitGame : BaseCallbackHandler
{
	public OnQuitGame() {
		RegisterEvent (req.type_enum.QUIT_GAME_EVENT, new NetworkEventHandler.EventHandler(Receive));
	}

    public static void Send() {
        req request = new req ();
		request.type = req.type_enum.QUIT_GAME_EVENT;
		GolfNetworkManager.Instance.SendRequest (NetworkManager.ConnectionType.Tcp, request);
	}

	private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e) {
		quit_game data = e.response.quit_game_data;
		Debug.LogWarning("User " + data.match_id + " leave the match");
		uint playerID = data.match_id;
		// The message's match_id is compared with the local player's ID, so a quit echoed back for
		// the local player does not destroy it.
		if (playerID == GameManager.Instance.ThePlayer.ID) {return;}
		GameManager.Instance.DestroyPlayer (playerID);
	}
}
