/*
 * Drives timed bags held in slots: starting a bag's timer, opening a bag in a slot, and opening a
 * waiting bag for a product. Each action sends its own request type carrying only the slot index,
 * and the matching response type is routed to its own BoxesManager method. Nothing here tracks
 * pending requests.
 */
using System;
using UnityEngine;
using golf;

public class OnTimedBagRequest : BaseCallbackHandler
{
	public OnTimedBagRequest() {
		// Three response types are registered, one per request, each to a separate handler.
		RegisterEvent (req.type_enum.START_TIMED_BAG_FOR_SLOT_RESPONSE, new NetworkEventHandler.EventHandler(ReceiveStartTimed));
		RegisterEvent (req.type_enum.OPEN_TIMED_BAG_FOR_SLOT_RESPONSE, new NetworkEventHandler.EventHandler(ReceiveOpenTimed));
		RegisterEvent (req.type_enum.OPEN_TIMED_BAG_FOR_PRODUCT_RESPONSE, new NetworkEventHandler.EventHandler(ReceiveOpenTimedForCash));
	}

	/// <summary>
	/// The slot index is sent as given; no range check is made here.
	/// </summary>
	public static void SendStartTimer(int SlotIndex) {
        start_timed_bag_for_slot_request timeoutState = new start_timed_bag_for_slot_request();
		timeoutState.slot = SlotIndex;

        req request = new req();
		request.type = req.type_enum.START_TIMED_BAG_FOR_SLOT_REQUEST;
		request.start_timed_bag_for_slot_request_field = timeoutState;
		GolfNetworkManager.Instance.SendRequest (NetworkManager.ConnectionType.Tcp, request);
	}

	public static void SendOpenBag(int SlotIndex) {
        open_timed_bag_for_slot_request timeoutState = new open_timed_bag_for_slot_request();
		timeoutState.slot = SlotIndex;

        req request = new req();
		request.type = req.type_enum.OPEN_TIMED_BAG_FOR_SLOT_REQUEST;
		request.open_timed_bag_for_slot_request_field = timeoutState;
		GolfNetworkManager.Instance.SendRequest (NetworkManager.ConnectionType.Tcp, request);
	}

	/// <summary>
	/// Differs from SendOpenBag only in the request type and the field it fills.
	/// </summary>
	public static void SendOpenBagForCash(int SlotIndex) {
        open_timed_bag_for_product_request timeoutState = new open_timed_bag_for_product_request();
		timeoutState.slot = SlotIndex;

        req request = new req();
		request.type = req.type_enum.OPEN_TIMED_BAG_FOR_PRODUCT_REQUEST;
		request.open_timed_bag_for_product_request_field = timeoutState;
		GolfNetworkManager.Instance.SendRequest (NetworkManager.ConnectionType.Tcp, request);
	}

	private void ReceiveStartTimed(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e) {
		
        start_timed_bag_for_slot_response data = e.response.start_timed_bag_for_slot_response_field;

        // Only the result is logged; the whole response goes to BoxesManager.
        Debug.Log("**** start_timed_bag_for_slot_response count:" + data.result);

		Manager<BoxesManager>.Get().ReceivedStartTimedBoxResponse(data);
	}

    private void ReceiveOpenTimed(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e) {

        open_timed_bag_for_slot_response data = e.response.open_timed_bag_for_slot_response_field;

        Debug.Log("**** open_timed_bag_for_slot_response count:" + data.result);

		Manager<BoxesManager>.Get().ReceivedOpenTimedBoxResponse(data);
	}

    private void ReceiveOpenTimedForCash(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {

        open_timed_bag_for_product_response data = e.response.open_timed_bag_for_product_response_field;

        Debug.Log("**** open_timed_bag_for_product_response count:" + data.result);

        // The product response goes to ReceivedOpenWaitingTimedBoxResponse, not to the open-slot
        // handler.
        Manager<BoxesManager>.Get().ReceivedOpenWaitingTimedBoxResponse(data);
    }
}
