using golf;

/// <summary>
/// What the next create_session sends, and the account flags the server gave.
/// </summary>
public class LoginData
{
    public create_session.realm_enum realm;
    public string authentication_token = string.Empty;
    public string username = string.Empty;
    public string password = string.Empty;
    public bool banned;
    public bool offlineMode;
}
