/*
 * Sends the friends notification settings to the server as two boolean settings.
 */
using UnityEngine;
using golf;

public class OnUpdateSettings : BaseCallbackHandler
{
	public OnUpdateSettings() {}

	public static void Send() {
        req request = new req();
		request.type = req.type_enum.UPDATE_SETTINGS_REQUEST;
		request.update_settings_request_data = BuildRequestData ();
		GolfNetworkManager.Instance.SendRequest (NetworkManager.ConnectionType.Tcp, request);
	}

	private static update_settings_request BuildRequestData() {
		FriendsNotificationsSettings localSettings = FriendsManager.Instance.NotificationSettings;
		// The server settings are phrased negatively, so each local flag is inverted:
		// ShouldSendMyStatus true sends DO_NOT_DISTURB false, and ShouldReceiveFriendsStatus false
		// sends TURN_OFF_INCOMING_EVENTS true.
		bool sendStatus = !localSettings.ShouldSendMyStatus;
		bool receiveEvents = !localSettings.ShouldReceiveFriendsStatus;

        update_settings_request data = new update_settings_request();
		data.settings.Add (BuildBoolSetting (setting.setting_enum.DO_NOT_DISTURB, sendStatus));
		data.settings.Add (BuildBoolSetting (setting.setting_enum.TURN_OFF_INCOMING_EVENTS, receiveEvents));

		return data;
	}

    /// <summary>
    /// Wraps one boolean in the setting and setting_value message shapes.
    /// </summary>
    private static setting BuildBoolSetting(setting.setting_enum name, bool value)
    {
        return new setting { name = name, value = new setting_value { bool_value = value } };
    }
}
