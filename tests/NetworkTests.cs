/*
 * Tests the client's network layer without the host. Most tests either start a GameServer
 * in-process or point the client at a port nobody serves, building the scene objects with
 * Scenes.StartNetwork or StartGame and polling with Frames.RunUntil. Two tests act as the server
 * themselves through a TcpListener, writing messages built by NetworkManager.Frame to check
 * decoding and culture handling. The constructor resets the engine, sets a fresh data folder and
 * adds a UIManager. Dispose closes connections, resets the engine, stops any server and deletes
 * the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using golf;
using GolfServer;
using UnityEngine;
using Xunit;

// The login exchange, the TCP framing and the reconnect rules, through GolfNetworkManager and
// NetworkManager against the server stand-in (in-process) and sockets on loopback.
[Collection("Engine")]
public class NetworkTests : IDisposable
{
    readonly string dataFolder = Path.Combine(Path.GetTempPath(), "golf-net-" + Guid.NewGuid().ToString("N"));
    GameServer server;

    public NetworkTests()
    {
        EngineLoop.Reset();
        EngineLoop.SetDataFolder(dataFolder);
        // The tests read their popups through UIManager.Instance, so one is created before any
        // scene objects.
        new GameObject("UIManager").AddComponent<UIManager>();
    }

    public void Dispose()
    {
        if (GolfNetworkManager.Instance != null && GolfNetworkManager.Instance.NetworkManager != null)
        {
            GolfNetworkManager.Instance.NetworkManager.CloseConnections();
        }
        EngineLoop.Reset();
        if (server != null)
        {
            server.Stop();
        }
        Directory.Delete(dataFolder, true);
    }

    // A port nobody listens on.
    static int ClosedPort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    [Fact]
    public void GuestSessionReachesSessionStateAndUserInfo()
    {
        server = new GameServer();
        server.Start(0, 0, 0);
        GolfNetworkManager net = Scenes.StartNetwork(server.TcpPort);
        session_state session = null;
        user_info_result info = null;
        net.RegisterToEventByType(NetworkManager.EventType.Message, req.type_enum.SESSION_STATE, (s, e) => session = e.response.session_state_data);
        net.RegisterToEventByType(NetworkManager.EventType.Message, req.type_enum.USER_INFO_RESULT, (s, e) => info = e.response.user_info_response_data);

        net.LoginToServer();
        // RunUntil's default wait is 5 seconds of real time.
        Assert.True(Frames.RunUntil(() => session != null));
        Assert.Equal(LoginManager.State.SessionStarted, LoginManager.Instance.GetState());
        Assert.Equal(session.authentication_token, LoginManager.Instance.PlayerLoginData.authentication_token);

        // User info is asked for with the user id from the session just received.
        OnGetUserInfo.SendUserInfoRequest(session.user_id, null);
        Assert.True(Frames.RunUntil(() => info != null));
        Assert.Equal(user_info_result.result_enum.SUCCESS, info.result);
        Assert.Equal(session.user_id, info.user_data.user_id);
    }

    [Fact]
    public void ConnectingGivesUpAfterFiveAttemptsWithThePopup()
    {
        // Every entry points at a closed port, so every attempt fails.
        GolfNetworkManager net = Scenes.StartGame(ClosedPort());
        int attempts = 0;
        net.NetworkManager.RegisterToEvent(NetworkManager.EventType.ConnectionFail, (s, e) => attempts++);
        UINetworkPopup popup = UIManager.Instance.Get<UINetworkPopup>();

        net.TryToLoginToServer(true);
        Assert.True(Frames.RunUntil(() => popup.gameObject.activeInHierarchy, 20f));
        // Exactly five ConnectionFail events must come before the popup.
        Assert.Equal(5, attempts);
        Assert.Equal(LocalizationManager.Instance.GetLocaleString("feedback_connection_unabletoconnect"), UINetworkPopup.mex);
    }

    [Fact]
    public void ChangeHostLogsInToTheServerOfTheCategoryAsked()
    {
        server = new GameServer();
        server.Start(0, 0, 0);
        GolfNetworkManager net = Scenes.StartGame(ClosedPort());
        ServerData local = net.serverDataList.First(d => d.Category == ServerData.ServerCategory.Local);
        // Only the Local entry now points at the running server, so reaching SessionStarted shows
        // that ChangeHost logged in through that entry.
        local.ServerPort = server.TcpPort;

        net.ChangeHost(ServerData.ServerCategory.Local);
        Assert.Same(local, net.CurrentServerData);
        Assert.True(Frames.RunUntil(() => LoginManager.Instance.GetState() == LoginManager.State.SessionStarted));
    }

    [Fact]
    public void AReconnectWaitingWhenTheAppPausesIsStoppedAndStartsOverOnResume()
    {
        GolfNetworkManager net = Scenes.StartGame(ClosedPort());
        int attempts = 0;
        net.NetworkManager.RegisterToEvent(NetworkManager.EventType.ConnectionFail, (s, e) => attempts++);
        UINetworkPopup popup = UIManager.Instance.Get<UINetworkPopup>();
        GameObject config = new GameObject("config");
        config.SetActive(false);
        ConfigurationManager.Instance = config.AddComponent<ConfigurationManager>();
        // The 300 second inactivity limit is far above the 1 second pause below.
        ConfigurationParser.Initialize(new Dictionary<string, object> { { "general", new List<object> { new Dictionary<string, object> { { "key", "maxPingInactivityTime" }, { "value", "300" } } } } });
        ConfigurationManager.Instance.GeneralConfigs = new GeneralConfigHandler();

        net.TryToLoginToServer(true);
        Assert.True(Frames.RunUntil(() => attempts == 1));
        // Paused during the wait before the second attempt: that wait is stopped, and the five
        // attempts of a fresh start follow the resume.
        EngineLoop.Pause(1f);
        Assert.True(Frames.RunUntil(() => popup.gameObject.activeInHierarchy, 20f));
        // This is one attempt before the pause plus five after the resume.
        Assert.Equal(1 + 5, attempts);
    }

    [Fact]
    public void BannedPlayerGetsTheBanPopupAndNoConnection()
    {
        GolfNetworkManager net = Scenes.StartGame(ClosedPort());
        // The banned flag is set before the login attempt is made.
        LoginManager.Instance.PlayerLoginData.banned = true;

        net.TryToLoginToServer(true);
        EngineLoop.RunFor(3f);
        Assert.True(UIManager.Instance.Get<UINetworkPopup>().gameObject.activeInHierarchy);
        Assert.Equal(LoginManager.State.Disconnected, LoginManager.Instance.GetState());
    }

    [Fact]
    public void AStopPositionIsReadAlikeUnderACommaDecimalCulture()
    {
        TcpListener peer = new TcpListener(IPAddress.Loopback, 0);
        peer.Start();
        // The listener takes the server's place, so the frames written below reach the client as
        // server messages.
        GolfNetworkManager net = Scenes.StartGame(((IPEndPoint)peer.LocalEndpoint).Port);
        GolfPlayer remote = new GameObject("remote").AddComponent<GolfPlayer>();
        remote.ID = 2;
        ((List<GolfPlayer>)typeof(GameManager).GetField("otherPlayers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(GameManager.Instance)).Add(remote);
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        // de-DE uses a comma as its decimal separator, while the position text uses points. The
        // finally block restores the culture and stops the listener even when an assert fails.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            net.LoginToServer();
            using (TcpClient link = peer.AcceptTcpClient())
            {
                byte[] frame = NetworkManager.Frame(new req { type = req.type_enum.STOP_MOVING, stop_moving_data = new stop_moving { match_id = 2, position = "1.50_0.00_-3.25" } });
                link.GetStream().Write(frame, 0, frame.Length);
                Assert.True(Frames.RunUntil(() => remote.BallRigidbody.transform.position != Vector3.zero));
                Assert.Equal(new Vector3(1.5f, 0f, -3.25f), remote.BallRigidbody.transform.position);
            }
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
            peer.Stop();
        }
    }

    [Fact]
    public void FramesGluedOrSplitDecodeInOrderAndABadLengthDropsTheLink()
    {
        TcpListener peer = new TcpListener(IPAddress.Loopback, 0);
        peer.Start();
        // A bare NetworkManager is used here, with no GolfNetworkManager around it.
        NetworkManager client = new NetworkManager();
        List<req.type_enum> received = new List<req.type_enum>();
        int lost = 0;
        client.RegisterToEvent(NetworkManager.EventType.Message, (s, e) => received.Add(e.response.type));
        client.RegisterToEvent(NetworkManager.EventType.ConnectionLost, (s, e) => lost++);
        client.InitializeConnection(NetworkManager.ConnectionType.Tcp, ((IPEndPoint)peer.LocalEndpoint).Port, "127.0.0.1", true);
        using (TcpClient link = peer.AcceptTcpClient())
        {
            NetworkStream stream = link.GetStream();
            // Two frames go in a single write, so the reader must split one read into two
            // messages.
            byte[] glued = NetworkManager.Frame(new req { type = req.type_enum.SESSION_STATE, session_state_data = new session_state { user_id = "7" } })
                .Concat(NetworkManager.Frame(new req { type = req.type_enum.PANG })).ToArray();
            stream.Write(glued, 0, glued.Length);
            // The third frame is sent one byte at a time with a flush and a sleep, so it arrives
            // in pieces.
            foreach (byte b in NetworkManager.Frame(new req { type = req.type_enum.USER_INFO_RESULT }))
            {
                stream.WriteByte(b);
                stream.Flush();
                Thread.Sleep(1);
            }
            Assert.True(Frames.RunUntil(() => received.Count == 3));
            Assert.Equal(new[] { req.type_enum.SESSION_STATE, req.type_enum.PANG, req.type_enum.USER_INFO_RESULT }, received);

            // The four bytes hold a length of 64 << 20, which is 67,108,864, in the machine's byte
            // order. The test expects one ConnectionLost and a NotConnected status.
            stream.Write(BitConverter.GetBytes(64 << 20), 0, 4);
            Assert.True(Frames.RunUntil(() => lost == 1));
            Assert.Equal(NetStatus.NotConnected, client.GetConnectionStatus(NetworkManager.ConnectionType.Tcp));
        }
        peer.Stop();
    }
}
