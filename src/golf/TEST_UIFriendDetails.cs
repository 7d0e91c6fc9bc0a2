using UnityEngine;

namespace golf
{
    // Debug helper of the friends list: a tap on a friend asks the server for that user's details
    // and logs them.
    public static class TEST_UIFriendDetails
    {
        public static void OnFriendClick(string id)
        {
            OnGetUserInfo.SendUserInfoRequest(id, data => Debug.Log("Friend details: " + data.user_id + " " + data.display_name + " level " + data.level));
        }
    }
}
