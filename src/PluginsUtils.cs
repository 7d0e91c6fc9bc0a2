// Plain stand-in for the native device plugins (outside code not here): the process answers their queries.
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Device queries the native plugins answer on a phone; here the process answers them.
/// </summary>
public static class PluginsUtils
{
    const string DeviceIdKey = "plugins_device_id";

    public static bool IsJailbroken
    {
        get { return false; }
    }

    public static bool IsDevelopmentBuild()
    {
        return Debug.isDebugBuild;
    }

    public static string GetVersionCode()
    {
        return "1";
    }

    public static string GetVersionString()
    {
        return Application.version;
    }

    public static string GetVersionType()
    {
        return IsDevelopmentBuild() ? "dev" : "release";
    }

    // Whole seconds since the start, also counting time spent paused.
    public static int GetNativeRealtimeSinceStartup()
    {
        return (int)Time.realtimeSinceStartup;
    }

    // A per-install id, made once and kept.
    public static string GetUserId()
    {
        string id = PlayerPrefs.GetString(DeviceIdKey, string.Empty);
        if (id == string.Empty)
        {
            id = Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString(DeviceIdKey, id);
            PlayerPrefs.Save();
        }
        return id;
    }

    public static string GetLocale()
    {
        string name = CultureInfo.CurrentCulture.Name;
        return name == string.Empty ? "en-US" : name;
    }

    // No push service: notifications are off and the app never starts from one.
    public static bool AreNotificationsEnabled()
    {
        return false;
    }

    public static string GetRemoteNotificationToken()
    {
        return string.Empty;
    }

    public static string GetStartNotificationType()
    {
        return null;
    }

    public static string GetStartNotificationMessageId()
    {
        return null;
    }
}
