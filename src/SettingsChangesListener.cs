/// <summary>
/// Callback contract notified when reception of friends' status is disabled.
/// </summary>
public interface SettingsChangesListener
{
    void OnFriendsStatusReceptionDisabled();
}
