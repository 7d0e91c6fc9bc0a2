using System.Collections.Generic;
using golf;

/// <summary>
/// Whether the player shares their online status and receives their friends' statuses. The
/// server stores both inverted (DO_NOT_DISTURB, TURN_OFF_INCOMING_EVENTS); see OnUpdateSettings.
/// </summary>
public class FriendsNotificationsSettings
{
    private SettingsChangesListener listener;
    private bool shouldReceiveFriendsStatus = true;

    public FriendsNotificationsSettings(SettingsChangesListener listener)
    {
        this.listener = listener;
        ShouldSendMyStatus = true;
    }

    public bool ShouldSendMyStatus { get; set; }

    /// <summary>
    /// Turning reception off tells the listener, since no more status updates will arrive.
    /// </summary>
    public bool ShouldReceiveFriendsStatus
    {
        get { return shouldReceiveFriendsStatus; }
        set
        {
            bool wasReceiving = shouldReceiveFriendsStatus;
            shouldReceiveFriendsStatus = value;
            if (wasReceiving && !value && listener != null)
            {
                listener.OnFriendsStatusReceptionDisabled();
            }
        }
    }

    /// <summary>
    /// Settings missing from the session keep their current value.
    /// </summary>
    public void UpdateSettings(List<setting> settings)
    {
        if (settings == null)
            return;

        foreach (setting s in settings)
        {
            if (s.value == null)
                continue;

            if (s.name == setting.setting_enum.DO_NOT_DISTURB)
                ShouldSendMyStatus = !s.value.bool_value;
            else if (s.name == setting.setting_enum.TURN_OFF_INCOMING_EVENTS)
                ShouldReceiveFriendsStatus = !s.value.bool_value;
        }
    }
}
