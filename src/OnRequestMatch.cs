/*
 * Asks the server over TCP for a match against the given opponent id at the given tier; no reply
 * is handled here, since the constructor registers no event.
 */
using UnityEngine;
using golf;

public class OnRequestMatch : BaseCallbackHandler
{
    public OnRequestMatch() {}

    public static void Send(string userId, int tierId)
    {
        request_match requestMatch = new request_match
        {
            opponent_id = userId,
            tier_id = tierId,
        };

        req request = new req();
        request.type = req.type_enum.REQUEST_MATCH;
        request.request_match_data = requestMatch;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, request);
    }
}
