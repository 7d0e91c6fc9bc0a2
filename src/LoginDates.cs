using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Remembers the day of the first and of the latest session.
/// </summary>
public static class LoginDates
{
    const string FirstKey = "login_first_date";
    const string LastKey = "login_last_date";

    public static void OnSessionState()
    {
        string today = DateTime.UtcNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        if (!PlayerPrefs.HasKey(FirstKey))
        {
            PlayerPrefs.SetString(FirstKey, today);
        }
        PlayerPrefs.SetString(LastKey, today);
        PlayerPrefs.Save();
    }
}
