using UnityEngine;
using golf;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Handles the server's reply to a request to join the matchmaking queue.
/// </summary>
public class OnEnterGameQueue : BaseCallbackHandler {

    public OnEnterGameQueue () 
    {
        RegisterEvent (req.type_enum.ENTER_GAME_QUEUE_RESULT, Receive);
    }

    /// <summary>
    /// Sends a request to the server to be put into the pool of players in the selected tier
    /// </summary>
    public static void Send(int roomID)
    {
        enter_game_queue_request request = new enter_game_queue_request();
        request.tier_id = roomID;
        request.is_rematch = false;
        request.is_challenge = false;
        request.use_cash_conversion = true;
        request.game_type = enter_game_queue_request.game_type_enum.STANDARD;

        golf_player golfPlayer = new golf_player();
        golfPlayer.display_name = GameManager.Instance.ThePlayer.PlayerDisplayName;
        golfPlayer.level = PlayerData.Instance.ActivityDetails.Level;
        // A ball colour of -1 is sent on every request, whatever the player has equipped.
        golfPlayer.ball_color = -1;

        golf.customization_info td = new customization_info();
		// Ball and club lists are added only when list 1 exists, and list 2 is not checked
		// separately. If list 1 is null, the customization is sent with both lists empty.
		if( Manager<CustomizationDataHolder>.Get().GetDataList(1) != null )
		{
			td.ball_items.AddRange(Manager<CustomizationDataHolder>.Get().GetDataList(1));
			td.clubs.AddRange(Manager<CustomizationDataHolder>.Get().GetDataList(2));
		}
        golfPlayer.equipped_items = td;

        request.player_customization = golfPlayer;

        req req = new req();
        req.type = req.type_enum.ENTER_GAME_QUEUE_REQUEST;
        req.enter_game_queue_request_data = request;

        // The queue request goes over TCP. The reply arrives as ENTER_GAME_QUEUE_RESULT and is
        // handled in Receive.
        GolfNetworkManager.Instance.SendRequest (NetworkManager.ConnectionType.Tcp, req);
    }

    /// <summary>
    /// Receive answer from server if join was successful, insufficient funds or was waiting for rematch (showing error message also )
    /// </summary>
    void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        enter_game_queue_result result = e.response.enter_game_queue_response_data;
        // handle insufficient funds error
        if (result.result == enter_game_queue_result.result_enum.INSUFFICIENT_FUNDS)
        {
            // The matchmaking screen is closed before the main menu and error popup are shown, so
            // the popup appears over the main menu.
            UIManager.Instance.Hide<UIMatchmaking>();
            UIManager.Instance.Show<UIMain>();
            UIManager.Instance.Show<UIFeedbackPopup>().Setup("feedback_error", "feedback_insufficient_funds", "menu_continue");
        }
    }

}
