using System;
using System.Collections.Generic;

/// <summary>
/// Details of room members who are not the player's friends, fetched from the server once each.
/// </summary>
public class StrangerUsersManager
{
    public static StrangerUsersManager Instance { get; } = new StrangerUsersManager();

    private Dictionary<string, UserData> users = new Dictionary<string, UserData>();
    private List<string> requested = new List<string>();
    private Action onDetailsReceived;

    public UserData GetDataForUser(string id)
    {
        UserData data;
        return users.TryGetValue(id, out data) ? data : null;
    }

    /// <summary>
    /// The local player and friends are known already; so is anyone asked for before.
    /// </summary>
    public List<string> GetUsersWithMissingDetails(List<string> userIds)
    {
        return userIds.FindAll(id => id != PlayerData.Instance.Id
            && !FriendsManager.Instance.UserFriends.IsFriend(id)
            && !users.ContainsKey(id)
            && !requested.Contains(id));
    }

    /// <summary>
    /// One request per user; the callback runs after each answer, and a later request replaces it.
    /// </summary>
    public void RequestDetailsForUsers(List<string> userIds, Action onReceived)
    {
        onDetailsReceived = onReceived;
        foreach (string id in userIds)
        {
            requested.Add(id);
            OnGetUserInfo.SendUserInfoRequest(id, OnUserDataReceived);
        }
    }

    private void OnUserDataReceived(golf.user_data data)
    {
        requested.Remove(data.user_id);
        users[data.user_id] = new UserData { CoreDetails = new CoreUserDetails(data.user_id, data.display_name) };
        if (onDetailsReceived != null)
            onDetailsReceived();
    }
}
