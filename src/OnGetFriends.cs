/*
 * Requests the friends list and tracks the request with a static flag: Send sets
 * IsWaitingForResponse and Receive clears it whatever the login realm. Only Facebook-realm logins
 * pass the received list to FriendsManager and report its size to analytics.
 */
using System.Collections.Generic;
using golf;
using System;
using UnityEngine;

public class OnGetFriends : BaseCallbackHandler {
	
    public OnGetFriends()
    {
        RegisterEvent(golf.req.type_enum.GET_FRIENDS_RESPONSE, Receive);
    }

    public static bool IsWaitingForResponse = false;

    public static void Send()
    {
        IsWaitingForResponse = true;
        golf.req req = new golf.req();
        req.type = golf.req.type_enum.GET_FRIENDS;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {        
        if(LoginManager.Instance.PlayerLoginData.realm == golf.create_session.realm_enum.FACEBOOK)
        {
            List<golf.friend_info> friends = e.response.get_friend_response_data;
            FriendsManager.Instance.OnFriendsListReceived(friends);

            GolfAnalytics.Instance.OnFriendsListReceived(friends.Count);
        }

        IsWaitingForResponse = false;
    }
}
