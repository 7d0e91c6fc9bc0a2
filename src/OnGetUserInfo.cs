/*
 * Fetches user info by id. A response for the local player's id updates PlayerData and sets
 * UserInfoArrived. A response for any other id goes to the callback stored by the latest
 * SendUserInfoRequest. Results other than SUCCESS are ignored.
 */
using golf;
using System;
using UnityEngine;

public class OnGetUserInfo : BaseCallbackHandler {
	
    public OnGetUserInfo()
    {
        RegisterEvent(golf.req.type_enum.USER_INFO_RESULT, Receive);
    }

    public static void SendPlayerInfoRequest()
    {
        SendRequest(PlayerData.Instance.Id);
    }

    public static void SendUserInfoRequest(string userId, Action<golf.user_data> callback)
    {
        receiveCallback = callback;
        SendRequest(userId);
    }
    
    static void SendRequest(string userId)
    {
        golf.req req = new golf.req();
        req.type = golf.req.type_enum.USER_INFO_REQUEST;
        req.user_info_request_data = userId;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    /// <summary>
    /// Only one callback is held, so a second SendUserInfoRequest replaces the first. It is not
    /// cleared after use, so a later response for another user reaches the same callback.
    /// </summary>
    static System.Action<golf.user_data> receiveCallback = null;
    void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        golf.user_info_result result = e.response.user_info_response_data;
        
        if(result.result == golf.user_info_result.result_enum.SUCCESS)
        {
            // Responses are routed by the returned user_id, not by which send method issued the
            // request.
            if(result.user_data.user_id.Equals(PlayerData.Instance.Id))
            {
                PlayerData.Instance.OnUserInfoResponse(result.user_data);
                GameManager.Instance.UserInfoArrived = true;
            }
            else
            {
                TriggerReceiveCallback(result.user_data);
            }
        }
    }
    
    void TriggerReceiveCallback(golf.user_data userData)
    {
        if(receiveCallback != null)
        {
            receiveCallback(userData);
        }
    }
}
