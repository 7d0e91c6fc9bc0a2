/*
 * Sends the list of Facebook referral ids to be rewarded in a single TCP request.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using golf;

public class OnRewardFacebookReferrals : BaseCallbackHandler
{
    public OnRewardFacebookReferrals() {}

    public static void Send(List<string> facebookReferrals)
    {
        // A null or empty list sends nothing, so this method never sends an empty reward request.
        if (facebookReferrals == null || facebookReferrals.Count <= 0)
        {
            return;
        }

        req request = new req();
        request.type = req.type_enum.REWARD_FACEBOOK_REFERRALS_REQUEST;
        // Ids are copied one by one in list order, duplicates included.
        for (int i = 0, count = facebookReferrals.Count; i < count; ++i)
        {
            request.reward_facebook_referrals_data.Add(facebookReferrals[i]);
        }

        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, request);
    }
}
