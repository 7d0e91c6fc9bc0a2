/*
 * Tells the server to pause or resume the game's connection timeout and keeps a local flag others
 * can read. Enabling pairs ENABLED with RESUMED, disabling pairs DISABLED with PAUSED.
 */
using UnityEngine;
using golf;

public class OnTimeOutState : BaseCallbackHandler
{
	public OnTimeOutState() {
	}

    /// <summary>
    /// Starts true and changes only through the two public methods, each setting it before sending.
    /// </summary>
    private static bool connectionTimeoutIsEnabled = true;
    public static bool ConnectionTimeoutIsEnabled
    {
        get { return connectionTimeoutIsEnabled; }
    }

    public static void EnableConnectionTimeout()
    {
        connectionTimeoutIsEnabled = true;
        Send(new game_timeout_state
        {
            timer_state = game_timeout_state.time_enum.ENABLED,
            game_state = game_timeout_state.game_state_enum.RESUMED
        });
    }

    public static void DisableConnectionTimeout()
    {
        connectionTimeoutIsEnabled = false;
        Send(new game_timeout_state
        {
            timer_state = game_timeout_state.time_enum.DISABLED,
            game_state = game_timeout_state.game_state_enum.PAUSED
        });
    }

	/// <summary>
	/// Private, so every timeout message goes out through the two paired methods.
	/// </summary>
	private static void Send(game_timeout_state timeoutState) {
        req request = new req();
		request.type = req.type_enum.GAME_TIMEOUT_EVENT;
		request.game_timeout_data = timeoutState;
		GolfNetworkManager.Instance.SendRequest (NetworkManager.ConnectionType.Tcp, request);
	}
}
