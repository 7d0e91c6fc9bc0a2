/// <summary>
/// Handles FRIEND_ONLINE pushes: messages about users who are not in the local friends list are
/// dropped, and for Facebook-realm logins the status goes to FriendsManager and, while the social
/// page is active, to that page as well.
/// </summary>
public class OnFriendOnline : BaseCallbackHandler {

	public OnFriendOnline()
    {
        RegisterEvent(golf.req.type_enum.FRIEND_ONLINE, Receive);
    }
    
    void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        golf.friend_online data = e.response.friend_online_data;
        
        if(FriendsManager.Instance.UserFriends.IsFriend(data.user_id) == false)
        {
            return;
        }
        
        if(LoginManager.Instance.PlayerLoginData.realm == golf.create_session.realm_enum.FACEBOOK)
        {
			FriendsManager.Instance.OnFriendOnlineReceived(data.user_id, data.display_name, data.is_online);
			
			if(UIManager.Instance.Get<UISocialPage>().gameObject.activeInHierarchy)
			{
				FriendData friendData = FriendsManager.Instance.UserFriends.GetFriendData(data.user_id);
				// GetFriendData can still return null after the IsFriend check, so the page update
				// is skipped in that case.
				if(friendData != null)
				{
					UIManager.Instance.Get<UISocialPage>().UpdateFriendStatus(friendData.Clone());
				}
			}
        }
    }

}
