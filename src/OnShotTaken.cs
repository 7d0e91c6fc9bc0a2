/*
 * Sends the local player's shot as position and velocity, and replays shots of other players
 * received from the server. Each sent shot is stamped with the game time in milliseconds and the
 * player's current hole.
 */
using System;
using UnityEngine;
using System.Linq;
using golf;

public class OnShotTaken : BaseCallbackHandler
{
	public OnShotTaken() {
		RegisterEvent (req.type_enum.SHOT_TAKEN, new NetworkEventHandler.EventHandler(Receive));
	}

	public static void Send(uint playerId, Vector3 kPos, Vector3 kVelocity)
    {
		// Example: Time.time 12.3456 s gives 12345.6, rounded to 12346, then cast to uint as
		// packet_id.
		int timeStamp = Mathf.RoundToInt (Time.time * 1000);			// rounded milliseconds

        golf.vector position = new golf.vector();
        golf.vector velocity = new golf.vector();
        shot_taken shot = new shot_taken();
        shot.packet_id = (uint)timeStamp;
        shot.match_id = playerId;
        // The player must exist in GameManager, since HoleCounter is read from the returned object
        // directly.
        shot.hole_id = (uint)GameManager.Instance.GetPlayerById(playerId).HoleCounter;
        position.x = kPos.x;
		position.y = kPos.y;
		position.z = kPos.z;
        shot.position = position;
		velocity.x = kVelocity.x;
		velocity.y = kVelocity.y;
		velocity.z = kVelocity.z;
        shot.velocity = velocity;

        req request = new req();
		request.type = req.type_enum.SHOT_TAKEN;
		request.shot_taken_data = shot;
		GolfNetworkManager.Instance.SendRequest (NetworkManager.ConnectionType.Tcp, request);
	}

	private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        shot_taken data = e.response.shot_taken_data;

        Vector3 kPlayerPos = new Vector3((float)data.position.x, (float)data.position.y, (float)data.position.z);
        Vector3 kVelocity = new Vector3((float)data.velocity.x, (float)data.velocity.y, (float)data.velocity.z);

        uint playerID = data.match_id;
        // The server's rtt is passed to the player unchanged apart from the cast to float.
        float rtt = (float)data.rtt;
		// reject shot sent from local player
		if (playerID == GolfNetworkManager.Instance.ClientID) {
			return;
		}

		// Shots for ids with no known player are ignored.
		GolfPlayer player = GameManager.Instance.GetPlayerById (playerID);
		if (player != null) {
			player.OnShootFromNetwork(kVelocity, kPlayerPos, rtt);
		}
	}
}
