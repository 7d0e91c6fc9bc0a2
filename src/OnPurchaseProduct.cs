/*
 * Sends a product purchase over TCP and hands the server's purchase result to the soft purchases
 * manager. Request and Receive share no state, so nothing here pairs a reply with the purchase
 * that caused it.
 */
using System;
using UnityEngine;
using golf;

public class OnPurchaseProduct : BaseCallbackHandler
{
	public OnPurchaseProduct() {
		RegisterEvent (req.type_enum.PURCHASE_PRODUCT_RESPONSE, new NetworkEventHandler.EventHandler(Receive));
	}

	private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e) {
        purchase_product_result response = e.response.purchase_product_response_data;

		// When no SoftPurchasesManager exists, the response is dropped without logging.
		if (Manager<SoftPurchasesManager>.Instance != null) {
            Manager<SoftPurchasesManager>.Instance.ReceiveSoftPurchase(response);
		}
	}

    public static void Request(string productId, int quantity, bool isDeal = false)
    {
        purchase_product purchase = new purchase_product();
        purchase.purchase_id = productId;
        purchase.quantity = quantity;
        // Cash conversion is always off from this path; only the product, quantity and deal flag
        // vary.
        purchase.use_cash_conversion = false;
        purchase.is_deal = isDeal;
        req request = new req();
        request.type = req.type_enum.PURCHASE_PRODUCT_REQUEST;
        request.purchase_product_request_data = purchase;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp,request);    
    }
}
