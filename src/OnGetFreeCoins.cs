/*
 * Collects free bonuses. Send asks the server to collect either free coins or a free chest and
 * updates local state right away. For coins it shows the prize popup with the configured amount
 * and sets the coins receive time to -1; for a chest it sets the chest receive time to -1. Receive
 * stores the server's next bonus of either type, stamped with the current native realtime. It then
 * refreshes the UI for coins, or hands the result to BoxesManager for chests.
 */
using golf;
using UnityEngine;

public class OnGetFreeCoins : BaseCallbackHandler {
	
	public OnGetFreeCoins()
    {
        RegisterEvent(req.type_enum.COLLECT_FREE_BONUS_RESPONSE, Receive);
    }

    /// <summary>
    /// Sends a request to the server to collect the selected free bonus
    /// </summary>
    public static void Send(collect_free_bonus_request.game_type_enum collectType)
    {
        collect_free_bonus_request request = new collect_free_bonus_request();
        request.type = collectType;

        req req = new req();
        req.type = req.type_enum.COLLECT_FREE_BONUS_REQUEST;
        req.collect_free_bonus_request_data = request;

        GolfNetworkManager.Instance.SendRequest (NetworkManager.ConnectionType.Tcp, req);

        // The popup is shown straight after sending, without waiting for the server's response.
        if (collectType == collect_free_bonus_request.game_type_enum.FREE_COINS)
        {
            UIGenericPrizePopup.Setup (LocalizationManager.Instance.GetLocaleString ("freecoins_reward_title"), LocalizationManager.Instance.GetLocaleString ("freecoins_reward_descr"), FreeCoinsDataHandler.Instance.FreeCoinsBonusAmount (), false);
            UIGenericPrizePopup popup = UIManager.Instance.Show<UIGenericPrizePopup> ();
            FreeCoinsDataHandler.Instance.FreeCoinsBonusDataReceiveTime = -1;
        } else if (collectType == collect_free_bonus_request.game_type_enum .CHEST)
        {
            FreeCoinsDataHandler.Instance.FreeChestBonusDataReceiveTime = -1;
        }
    }
    
    void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        collect_free_bonus_result result = e.response.collect_free_bonus_response_data;
        FreeCoinsDataHandler dataHandle = FreeCoinsDataHandler.Instance;
        if(result.next_bonus.type == free_bonus.game_type_enum.FREE_COINS)
        {
            dataHandle.FreeCoinsBonusData = result.next_bonus;
            // The receive time is a realtime-since-startup reading; the -1 set in Send stays until
            // this response replaces it.
            dataHandle.FreeCoinsBonusDataReceiveTime = PluginsUtils.GetNativeRealtimeSinceStartup();

            // BroadcastMessage calls UpdateInterface on any component under UIManager that defines
            // it; DontRequireReceiver avoids an error when none does.
            UIManager.Instance.BroadcastMessage("UpdateInterface", SendMessageOptions.DontRequireReceiver);
        }
        else if(result.next_bonus.type == golf.free_bonus.game_type_enum.CHEST)
        {
            dataHandle.FreeChestBonusData = result.next_bonus;
            dataHandle.FreeChestBonusDataReceiveTime = PluginsUtils.GetNativeRealtimeSinceStartup();
            
            Manager<BoxesManager>.Instance.OnFreeChestResponse(result);
        }
    }
}
