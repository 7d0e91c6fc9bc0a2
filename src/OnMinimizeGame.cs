using UnityEngine;
using golf;

/// <summary>
/// Received after a player sends a pause/resume request
/// </summary>
public class OnMinimizeGame : BaseCallbackHandler {
	
	public OnMinimizeGame()
    {
		RegisterEvent(golf.req.type_enum.MINIMIZE_GAME, Receive);
	}
	
    /// <summary>
    /// Sends a minimize game request 
    /// </summary>
    /// <param name="pause">If set to <c>true</c> the game is paused, false resumed</param>
    public static void Send(bool pause)
    {
        minimize_game request = new minimize_game();
        request.pause = pause;
        
        // match_id is sent only while the local player is playing. Otherwise it stays at its
        // default.
        if(GameManager.Instance.ThePlayer.IsPlaying)
        {
            request.match_id = GameManager.Instance.ThePlayer.ID;
        }
        
        req req = new req();
        req.type = req.type_enum.MINIMIZE_GAME;
        req.minimize_game_data = request;
        
        GolfNetworkManager.Instance.SendRequest (NetworkManager.ConnectionType.Tcp, req);
    }

	/// <summary>
	/// Logs the pause/resume state received for a player
	/// </summary>
	void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        golf.minimize_game data = e.response.minimize_game_data;
        Debug.LogWarning ("Message minimize_game received - player: " + data.match_id + " is in pause: " + data.pause);
	}
}
