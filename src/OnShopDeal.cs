/*
 * Receives new shop deals pushed by the server under SHOP_CARDS and hands them to
 * DealsManager.SetupDeals, the method OnSessionState also uses for the deals in a session state.
 */
using System;
using UnityEngine;
using golf;

public class OnShopDeal : BaseCallbackHandler
{
	public OnShopDeal() {
		RegisterEvent (req.type_enum.SHOP_CARDS, new NetworkEventHandler.EventHandler(Receive));
	}


	private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        shop_cards data = e.response.shop_card_data;
		Debug.Log("New Shop deals received");
		 Manager<DealsManager>.Instance.SetupDeals(data);
	} 
}
