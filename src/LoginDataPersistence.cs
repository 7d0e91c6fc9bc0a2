/*
 * Keeps login state in PlayerPrefs, with the realm stored as an integer and tokens under
 * realm-suffixed keys such as login_token_FACEBOOK, flushing after each write.
 */
using UnityEngine;
using golf;

/// <summary>
/// Keeps the last login realm and the server token of each realm between runs.
/// </summary>
public static class LoginDataPersistence
{
    const string RealmKey = "login_realm";
    const string TokenKey = "login_token_";

    public static string GetSavedToken(create_session.realm_enum realm)
    {
        return PlayerPrefs.GetString(TokenKey + realm, string.Empty);
    }

    public static void SaveToken(create_session.realm_enum realm, string token)
    {
        // Null becomes empty, the same value GetSavedToken returns for a realm never saved.
        PlayerPrefs.SetString(TokenKey + realm, token ?? string.Empty);
        PlayerPrefs.Save();
    }

    public static bool HasSavedRealm()
    {
        return PlayerPrefs.HasKey(RealmKey);
    }

    public static create_session.realm_enum GetSavedRealm()
    {
        // With no saved realm this yields enum value 0; HasSavedRealm tells that apart from a
        // saved 0.
        return (create_session.realm_enum)PlayerPrefs.GetInt(RealmKey, 0);
    }

    public static void SaveRealm(create_session.realm_enum realm)
    {
        PlayerPrefs.SetInt(RealmKey, (int)realm);
        PlayerPrefs.Save();
    }
}
