/*
 * Asks the server to upgrade the guest account with a Facebook access token and reports success to
 * one stored callback.
 */
using System;
using UnityEngine;
using golf;

public class OnUpgradeGuest : BaseCallbackHandler
{
    /// <summary>
    /// Send replaces any callback still waiting, and Receive clears it after one call, so only the
    /// latest request hears back.
    /// </summary>
    private static Action<bool> receiveCallback = null;

    public OnUpgradeGuest() {
        RegisterEvent(req.type_enum.UPGRADE_GUEST_RESPONSE, new NetworkEventHandler.EventHandler(Receive));
    }

    public static void Send(string facebookAccessToken, Action<bool> callback)
    {
        receiveCallback = callback;

        upgrade_guest upgrade = new upgrade_guest();
        upgrade.facebook_token = facebookAccessToken;

        req request = new req();
        request.type = req.type_enum.UPGRADE_GUEST_REQUEST;
        request.upgrade_guest_request_data = upgrade;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, request);
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        upgrade_guest_result response = e.response.upgrade_guest_response_data;

        // Any result other than OK counts as failure.
        bool success = response.result == upgrade_guest_result.result_enum.OK;

        if (receiveCallback != null)
        {
            receiveCallback(success);
        }
        receiveCallback = null;
    }
}
