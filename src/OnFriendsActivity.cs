/*
 * Turns a FRIENDS_ACTIVITY push into two lists for FriendsManager: recently online friends as
 * CoreUserDetails and friend challenges as ChallengeData. Receive builds both lists from the
 * message's two repeated fields and hands them over in that order. The Log step does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnFriendsActivity : BaseCallbackHandler {
	
	public OnFriendsActivity()
    {
        RegisterEvent(golf.req.type_enum.FRIENDS_ACTIVITY, Receive);
    }
    
    void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        golf.friends_activity friendsActivity = e.response.friends_activity_data;
        
        Log(friendsActivity);
        
        FriendsManager.Instance.OnRecentlyOnlineFriendsReceived(BuildCoreDetailsList(friendsActivity));
        FriendsManager.Instance.OnChallengesReceived(BuildChallengesList(friendsActivity));
    }
    
    private void Log(golf.friends_activity activity)
    {
    }
    
    /// <summary>
    /// Copies the user id and display name of each online entry, in message order; an empty field
    /// yields an empty list, not null.
    /// </summary>
    static List<CoreUserDetails> BuildCoreDetailsList(golf.friends_activity activity)
    {
        List<CoreUserDetails> coreList = new List<CoreUserDetails>();
        
        int count = activity.friend_online_activity_data.Count;
        
        for(int i = 0; i < count; i++)
        {
            golf.friend_online onlineUser = activity.friend_online_activity_data[i];
            coreList.Add(new CoreUserDetails(onlineUser.user_id, onlineUser.display_name));
        }
        
        return coreList;
    }
    
    /// <summary>
    /// Follows the same pattern as BuildCoreDetailsList and also carries each entry's room_pid into
    /// its ChallengeData.
    /// </summary>
    static List<ChallengeData> BuildChallengesList(golf.friends_activity activity)
    {
        List<ChallengeData> challengesList = new List<ChallengeData>();
        
        int count = activity.friend_challenge_activity_data.Count;
        
        for(int i = 0; i < count; i++)
        {
            golf.friend_challenge onlineUser = activity.friend_challenge_activity_data[i];
            challengesList.Add(new ChallengeData(onlineUser.user_id, onlineUser.display_name, onlineUser.room_pid));
        }
        
        return challengesList;
    }
}
