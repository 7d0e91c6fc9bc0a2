/*
 * Runs the whole client host in-process against a GameServer on ports it picks itself, drives it
 * with Commands.Run taps and Frames.PlayUntil waits, and then reads singletons such as
 * GameManager, PlayerData and UIManager. Each test creates the server and the game through Start
 * or StartAsAliceOnANewDevice. Stop closes the client's connections, resets the engine loop and
 * stops the server, in that order. Dispose calls Stop and then deletes the data folder. Start
 * hands the same data folder to the server and the game, so a second Start within one test finds
 * the accounts and the saved login of the first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using golf;
using GolfHost;
using GolfServer;
using UnityEngine;
using Xunit;

// The start: the host's scenes in-process against the server stand-in, through the game's own
// Preloader, GameManager and GolfNetworkManager.
[Collection("Engine")]
public class HostTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own GUID-named folder, so account files from other runs are
    /// never read here.
    /// </summary>
    readonly string data = Path.Combine(Path.GetTempPath(), "golf-host-" + Guid.NewGuid().ToString("N"));
    GameServer server;

    public HostTests()
    {
        // The engine loop is reset when a test starts as well as in Stop, so each test begins from
        // an empty loop.
        EngineLoop.Reset();
        EngineLoop.ShowLogs = false;
    }

    public void Dispose()
    {
        // This id is static, so it is cleared here to keep a value set by one test from reaching
        // the next.
        Mit_Facebook.FacebookManager.StandInUserId = null;
        Stop();
        if (Directory.Exists(data))
        {
            Directory.Delete(data, true);
        }
    }

    // The host's start: its server keeps the accounts in the data folder, as Program does.
    void Start()
    {
        server = new GameServer { DataFolder = data };
        // The three zeros ask for ports that the game then takes back from TcpPort, UdpPort and
        // HttpPort.
        server.Start(0, 0, 0);
        Game.Start("127.0.0.1", server.TcpPort, server.UdpPort, server.HttpPort, data, null);
    }

    void Stop()
    {
        // This guard covers a run in which the game never created its network manager.
        if (GolfNetworkManager.Instance != null && GolfNetworkManager.Instance.NetworkManager != null)
        {
            GolfNetworkManager.Instance.NetworkManager.CloseConnections();
        }
        EngineLoop.Reset();
        server.Stop();
    }

    [Fact]
    public void AGuestLogsInFromTheLoginPageAndTheNextStartIsTheSameAccount()
    {
        Start();
        Assert.True(Frames.PlayUntil(() => UIManager.Instance.IsActiveInScene<UILoginPage>(), 10f));
        Commands.Run("tap UILoginPage OnBtGuestLoginRelease");
        // The test waits for both the session state and the user info before it checks where a new
        // guest lands.
        Assert.True(Frames.PlayUntil(() => GameManager.Instance.SessionStateArrived && GameManager.Instance.UserInfoArrived, 10f));
        Assert.True(Frames.PlayUntil(() => UIManager.Instance.IsActiveInScene<UITutorialIngamePage>(), 10f));
        // The id is taken before Stop resets the engine, so it can be compared after the restart.
        string id = PlayerData.Instance.Id;
        Stop();

        // The second start reuses the same data folder, so the saved guest login should reach user
        // info without showing the login page.
        Start();
        Assert.True(Frames.PlayUntil(() => GameManager.Instance != null && GameManager.Instance.UserInfoArrived, 10f));
        Assert.False(UIManager.Instance.IsActiveInScene<UILoginPage>());
        Assert.Equal(id, PlayerData.Instance.Id);
    }

    [Fact]
    public void AfterAPauseLongerThanTheInactivityLimitTheGameLogsInAgain()
    {
        Start();
        Assert.True(Frames.PlayUntil(() => UIManager.Instance.IsActiveInScene<UILoginPage>(), 10f));
        Commands.Run("tap UILoginPage OnBtGuestLoginRelease");
        Assert.True(Frames.PlayUntil(() => GameManager.Instance.SessionStateArrived, 10f));
        // The shipped limit (300 s) made 1 s for the test; the game counts whole seconds.
        Dictionary<string, ConfigurationRow> rows = (Dictionary<string, ConfigurationRow>)typeof(GeneralConfigHandler)
            .GetField("rowsByKey", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ConfigurationManager.Instance.GeneralConfigs);
        // The row in the private dictionary is overwritten. A limit of 1 second is well under the
        // 2.5 second pause below.
        rows["maxPingInactivityTime"] = new ConfigurationRow(new Dictionary<string, object> { { "key", "maxPingInactivityTime" }, { "value", "1" } });
        int sessions = 0;
        // Only SESSION_STATE messages that arrive from here on are counted, so a count of 1 means
        // exactly one new login after the pause.
        GolfNetworkManager.Instance.RegisterToEventByType(NetworkManager.EventType.Message, req.type_enum.SESSION_STATE, (s, e) => sessions++);

        // The pause lasts 2.5 seconds. Counted as whole seconds, that is still more than the 1
        // second limit, so on resume the game is expected to log in again and return to
        // SessionStarted.
        EngineLoop.Pause(2.5f);
        Assert.True(Frames.PlayUntil(() => sessions == 1, 10f));
        Assert.Equal(LoginManager.State.SessionStarted, LoginManager.Instance.GetState());
    }

    // Facebook users alice and bob played on another device; this one, new, signs in as alice from
    // the login page.
    void StartAsAliceOnANewDevice()
    {
        // Unlike Start, this server has no data folder, so both accounts exist only in memory.
        server = new GameServer();
        foreach (string name in new[] { "alice", "bob" })
        {
            // TutorialIndex 3 and 777 soft currency are the values the tests read back to show
            // that the existing account was reached.
            server.Accounts[name] = new Account(name, name) { Name = name, Realm = create_session.realm_enum.FACEBOOK, FacebookId = name, FacebookToken = name, TutorialIndex = 3, SoftCurrency = 777 };
        }
        server.Start(0, 0, 0);
        // The last argument sets a Facebook identity where Start passes null.
        Game.Start("127.0.0.1", server.TcpPort, server.UdpPort, server.HttpPort, data, "alice");
        Assert.True(Frames.PlayUntil(() => UIManager.Instance.IsActiveInScene<UILoginPage>(), 10f));
        Commands.Run("tap UILoginPage OnBtFacebookLoginRelease");
        Assert.True(Frames.PlayUntil(() => GameManager.Instance.UserInfoArrived && UIManager.Instance.IsActiveInScene<UIMain>(), 10f));
    }

    [Fact]
    public void AFacebookSignInOnASecondDeviceReachesTheExistingAccount()
    {
        StartAsAliceOnANewDevice();
        Assert.Equal("alice", PlayerData.Instance.Id);
        Assert.Equal(777UL, PlayerData.Instance.CurrenciesData.SoftCurrency);
        Assert.Equal(create_session.realm_enum.FACEBOOK, LoginManager.Instance.PlayerLoginData.realm);
        Assert.Null(TutorialManager.Instance.GetTutorialStateType());
        // An empty anonymous token shows that the Facebook sign-in did not also save a guest login
        // on this device.
        Assert.Empty(LoginDataPersistence.GetSavedToken(create_session.realm_enum.cc_anonymous));
    }

    [Fact]
    public void AFooterDestroyedWhileShownIsNoLongerCalledByTheManagers()
    {
        StartAsAliceOnANewDevice();
        UIFooter footer = UIManager.Instance.Get<UIFooter>();
        Assert.True(footer.gameObject.activeInHierarchy);
        // Destroy is deferred to the end of the frame, so the Game.Run below lets the destruction
        // take effect before the checks.
        UnityEngine.Object.Destroy(footer.gameObject);
        Game.Run(0.1f);

        Action<Club> clubUpdate = ClubsManager.Instance.OnClubDataUpdate;
        // A null delegate passes as well. Otherwise, no handler may target the destroyed footer.
        Assert.True(clubUpdate == null || Array.TrueForAll(clubUpdate.GetInvocationList(), d => d.Target != (object)footer));
        List<IPromoBadgeListener> badges = (List<IPromoBadgeListener>)typeof(GolfPromoBadgeManager)
            .GetField("listeners", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GolfPromoBadgeManager.Instance);
        Assert.DoesNotContain(footer, badges);
    }

    [Fact]
    public void TheFriendsListKeepsItsRowsOpenedTwiceInARow()
    {
        StartAsAliceOnANewDevice();
        for (int i = 0; i < 2; i++)
        {
            Commands.Run("click UIFooterButton/footerButtons[3] bt");
            // The screen text is polled on each pass, so the second pass fails if reopening the
            // page loses the friend's row.
            Assert.True(Frames.PlayUntil(() => Commands.Run("screen").Contains("tfUserName: bob"), 5f));
            Commands.Run("tap UISocialPage Signal_OnBackRelease");
            // Half a second of game time lets the page close before the next pass.
            Game.Run(0.5f);
        }
    }
}
