using UnityEngine;
using golf;

/// <summary>
/// Chooses how the game signs in (guest or Facebook), keeps the login data and its tokens, and
/// starts the connection through GolfNetworkManager.
/// </summary>
public class LoginManager : MonoBehaviour
{
    public enum State
    {
        Disconnected,
        Connecting,
        SessionStarted
    }

    public static LoginManager Instance;

    public LoginData PlayerLoginData = new LoginData();
    // Set when Facebook sign-in happened before a session existed: the next session state upgrades
    // the guest account instead of starting the game.
    public bool DoFbLoginAtNextSessionState;

    private State state = State.Disconnected;
    private bool udpHandlerRegistered;

    void Awake()
    {
        Instance = this;
        PlayerLoginData.realm = LoginDataPersistence.GetSavedRealm();
        PlayerLoginData.authentication_token = LoginDataPersistence.GetSavedToken(PlayerLoginData.realm);
    }

    public State GetState()
    {
        return state;
    }

    public void SetState(State newState)
    {
        state = newState;
    }

    /// <summary>
    /// A returning player logs in with the saved realm; a first start shows the login choices.
    /// </summary>
    public void InitialLogin()
    {
        if (!udpHandlerRegistered)
        {
            udpHandlerRegistered = true;
            GolfNetworkManager.Instance.RegisterToEventByType(NetworkManager.EventType.Message, req.type_enum.SESSION_STATE, OnSessionStateForUdp);
        }
        if (LoginDataPersistence.HasSavedRealm())
        {
            if (PlayerLoginData.realm == create_session.realm_enum.FACEBOOK)
            {
                SetFacebookCredentials();
            }
            GolfNetworkManager.Instance.TryToLoginToServer();
        }
        else
        {
            UIManager.Instance.Show<UILoginPage>();
        }
    }

    public void LoginAsGuest()
    {
        SelectRealm(create_session.realm_enum.cc_anonymous);
        GolfNetworkManager.Instance.TryToLoginToServer(true);
    }

    /// <summary>
    /// Signs in to Facebook, then upgrades the guest account of the running session, or of the
    /// session about to start.
    /// </summary>
    public void LoginWithFacebook()
    {
        GolfFacebook.Instance.LogIn(success =>
        {
            if (!success)
            {
                // A cancelled sign-in changes nothing; the wait the button opened ends.
                UIManager.Instance.Hide<UIWaitConnectPopup>();
                return;
            }
            if (state == State.SessionStarted)
            {
                UpgradeGuestToFacebookAndLogin();
            }
            else
            {
                DoFbLoginAtNextSessionState = true;
                LoginAsGuest();
            }
        });
    }

    public void UpgradeGuestToFacebookAndLogin()
    {
        DoFbLoginAtNextSessionState = false;
        OnUpgradeGuest.Send(GolfFacebook.Instance.TokenForBusiness, success =>
        {
            // The server keeps the account and its token; only the realm changes. A refused upgrade
            // (the Facebook user already has an account) logs in to that account instead.
            string token = PlayerLoginData.authentication_token;
            SelectRealm(create_session.realm_enum.FACEBOOK);
            if (success)
            {
                UpdateToken(token);
            }
            GolfNetworkManager.Instance.DisconnectFromServer();
            GolfNetworkManager.Instance.TryToLoginToServer(true);
        });
    }

    public void UpdateToken(string token)
    {
        PlayerLoginData.authentication_token = token;
        LoginDataPersistence.SaveToken(PlayerLoginData.realm, token);
    }

    void SelectRealm(create_session.realm_enum realm)
    {
        PlayerLoginData.realm = realm;
        PlayerLoginData.authentication_token = LoginDataPersistence.GetSavedToken(realm);
        PlayerLoginData.username = string.Empty;
        PlayerLoginData.password = string.Empty;
        if (realm == create_session.realm_enum.FACEBOOK)
        {
            SetFacebookCredentials();
        }
        LoginDataPersistence.SaveRealm(realm);
    }

    void SetFacebookCredentials()
    {
        PlayerLoginData.username = GolfFacebook.Instance.UserId;
        PlayerLoginData.password = GolfFacebook.Instance.TokenForBusiness;
    }

    // The session state names the server's UDP port; the UDP link starts from it.
    void OnSessionStateForUdp(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        int port = e.response.session_state_data.udp_port;
        if (port > 0)
        {
            GolfNetworkManager.Instance.StartUdpConnection(port, string.Empty);
        }
    }
}
