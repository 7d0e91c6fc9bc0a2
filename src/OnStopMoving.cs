/*
 * Reports where a player came to rest and moves remote players to positions reported by the
 * server. Positions travel as one string rather than a vector; Send passes the caller's string
 * unchanged.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Linq;
using golf;

public class OnStopMoving : BaseCallbackHandler
{
	public OnStopMoving() {
		RegisterEvent (req.type_enum.STOP_MOVING, new NetworkEventHandler.EventHandler(Receive));
	}

	public static void Send(string userId, string position)
    {
		// With no GolfNetworkManager the call does nothing.
		if (GolfNetworkManager.Instance != null)
        {
			int timeStamp = Mathf.RoundToInt (Time.time * 1000); // rounded milliseconds

            stop_moving stop = new stop_moving();
            stop.packet_id = (uint)timeStamp;
			// userId must be a decimal number that fits in uint; uint.Parse throws otherwise.
			stop.match_id = uint.Parse(userId);
			stop.position = position;

            req request = new req();
			request.type = req.type_enum.STOP_MOVING;
			request.stop_moving_data = stop;
			GolfNetworkManager.Instance.SendRequest (NetworkManager.ConnectionType.Tcp, request);
		}
	}

	private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        stop_moving data = e.response.stop_moving_data;
		
		// The position format is "x_y_z", for example "1.5_0_-3.2". Fewer than three parts throw,
		// and parsing uses the invariant culture the sender writes with.
		float x = float.Parse(data.position.Split(new char[]{'_'})[0], CultureInfo.InvariantCulture);
		float y = float.Parse(data.position.Split(new char[]{'_'})[1], CultureInfo.InvariantCulture);
		float z = float.Parse(data.position.Split(new char[]{'_'})[2], CultureInfo.InvariantCulture);
		Vector3 position = new Vector3(x, y, z);
        
		// The id is checked only after parsing, so a malformed position throws even for the local
		// player's own echo.
		uint playerID = data.match_id;

		// reject message sent from local player
		if (playerID == GolfNetworkManager.Instance.ClientID)
        {
			return;
		}

		// Unknown players and bots are skipped, so only remote non-bot players are repositioned.
		GolfPlayer player = GameManager.Instance.GetPlayerById (playerID);
		
        if (player == null)
        {
			return;
		}

        if (player.IsBot())
        {
            return;
        }

		if (player != null)
        {
			player.MoveInstantly (position, false);
		}
	}
}
