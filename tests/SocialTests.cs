/*
 * These tests drive friend invites, room chat, friend online statuses, an invite put off until a
 * match ends, the guest login prompt, ad consent and interstitials through the game's managers and
 * popups. Tests that need a second player start an in-process GameServer and sign this game in
 * with StartFacebookClient, then connect a Peer that sends raw protocol messages as the other
 * user. StartFacebookClient must run first, because Peer reads the port from the server it starts.
 * Each test class instance resets EngineLoop onto its own temporary folder, and Dispose closes the
 * client, resets the loop, stops the server and deletes the folder. The Engine collection keeps
 * these tests from running alongside the other tests that share the engine's static state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using golf;
using GolfServer;
using Mit_VideoAds;
using Mit_VideoAds.Utils;
using UnityEngine;
using Xunit;

// Friends, chat and the ads/GDPR wrappers, through the game's own managers and popups.
[Collection("Engine")]
public class SocialTests : IDisposable
{
    /// <summary>
    /// The GUID makes the folder unique to this instance, so data saved by one test cannot be read
    /// by the next.
    /// </summary>
    readonly string dataFolder = Path.Combine(Path.GetTempPath(), "golf-social-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Set only by StartFacebookClient, so it stays null in tests that never start a server, and
    /// Dispose checks for that.
    /// </summary>
    GameServer server;

    public SocialTests()
    {
        // The loop is reset first, then pointed at this instance's folder.
        EngineLoop.Reset();
        EngineLoop.SetDataFolder(dataFolder);
        // InputsEnabled is static and another test turns it off, so every test starts with it on.
        UIManager.InputsEnabled = true;
    }

    public void Dispose()
    {
        // The network manager exists only in tests that started the network, hence both null
        // checks before closing its connections.
        if (GolfNetworkManager.Instance != null && GolfNetworkManager.Instance.NetworkManager != null)
            GolfNetworkManager.Instance.NetworkManager.CloseConnections();
        EngineLoop.Reset();
        if (server != null)
            server.Stop();
        // Tests that save nothing may never create the folder.
        if (Directory.Exists(dataFolder))
            Directory.Delete(dataFolder, true);
    }

    // The other player: a Facebook user speaking the protocol directly.
    class Peer
    {
        /// <summary>
        /// The reader thread adds to this list and WaitFor removes from it, so every access locks
        /// the list.
        /// </summary>
        readonly TcpClient tcp;
        readonly List<req> received = new List<req>();
        public string Id;

        public Peer(int port, string facebookUser)
        {
            // The peer connects over loopback to the server this game is also using.
            tcp = new TcpClient("127.0.0.1", port);
            // A background reader adds each frame until ReadFrame returns null. The exceptions
            // thrown once Close tears down the socket just end the thread, and IsBackground keeps
            // it from holding the test process open.
            new Thread(() =>
            {
                try
                {
                    req message;
                    while ((message = NetworkManager.ReadFrame(tcp.GetStream())) != null)
                        lock (received) received.Add(message);
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
            // The peer signs in in the Facebook realm with its username as password, and the
            // constructor blocks until the server's SESSION_STATE arrives; its user_id becomes Id.
            Send(new req { type = req.type_enum.ET_CREATE_SESSION, create_session_data = new create_session { realm = create_session.realm_enum.FACEBOOK, username = facebookUser, password = facebookUser } });
            Id = WaitFor(req.type_enum.SESSION_STATE).session_state_data.user_id;
        }

        public void Send(req message)
        {
            // Frame gives the bytes that ReadFrame on the other side turns back into a message.
            byte[] frame = NetworkManager.Frame(message);
            tcp.GetStream().Write(frame, 0, frame.Length);
        }

        public req WaitFor(req.type_enum type)
        {
            req found = null;
            // The first queued message of the requested type, in arrival order, is taken; the
            // assertion fails the test if RunUntil gives up before one arrives.
            Assert.True(Frames.RunUntil(() => { lock (received) found = received.FirstOrDefault(r => r.type == type); return found != null; }));
            // Only the returned message is removed, so a later WaitFor of the same type gets the
            // next one, and messages of other types stay queued.
            lock (received) received.Remove(found);
            return found;
        }

        public void Close()
        {
            tcp.Close();
        }
    }

    // This game, signed in as a Facebook user, with the objects the room flow reaches.
    void StartFacebookClient(string facebookUser)
    {
        // Port 0 lets the system pick a free port, which callers read back from server.TcpPort.
        server = new GameServer();
        server.Start(0, 0, 0);
        new GameObject("UIManager").AddComponent<UIManager>();
        AddAnalytics();
        new GameObject("ChatManager").AddComponent<ChatManager>();
        new GameObject("SpriteCacheManager").AddComponent<SpriteCacheManager>();
        // Added but disabled, so the loop does not run the game manager; the room flow only reads
        // it.
        new GameObject("GameManager").AddComponent<GameManager>().enabled = false;
        GolfNetworkManager net = Scenes.StartNetwork(server.TcpPort);
        // No tiers: a room falls back to the first standard tier.
        GameObject config = new GameObject("config");
        // The object is made inactive before the component is added, so the component's own
        // startup does not run; Instance and the tiers handler are set by hand below.
        config.SetActive(false);
        ConfigurationManager.Instance = config.AddComponent<ConfigurationManager>();
        // With an empty configuration the tiers handler finds no tiers.
        ConfigurationParser.Initialize(new Dictionary<string, object>());
        ConfigurationManager.Instance.TiersConfigs = new TiersConfigurationHandler();
        LoginManager.Instance.PlayerLoginData.realm = create_session.realm_enum.FACEBOOK;
        LoginManager.Instance.PlayerLoginData.username = facebookUser;
        LoginManager.Instance.PlayerLoginData.password = facebookUser;
        session_state session = null;
        // The handler is registered before LoginToServer so the SESSION_STATE reply cannot arrive
        // unobserved.
        net.RegisterToEventByType(NetworkManager.EventType.Message, req.type_enum.SESSION_STATE, (s, e) => session = e.response.session_state_data);
        net.LoginToServer();
        Assert.True(Frames.RunUntil(() => session != null));
        // The rest of the session setup needs the whole game; the room flow needs only who we are.
        PlayerData.Instance.Id = session.user_id;
        PlayerData.Instance.CoreDetails = new CoreUserDetails(session.user_id, session.user_display_name);
    }

    [Fact]
    public void AnAcceptedInviteLetsBothChatAndPlayAFriendMatch()
    {
        // The room page prefab has one seat per room place.
        Func<UnityEngine.Object, FieldInfo, int> arrayLength = Placeholders.ArrayLength;
        // The previous delegate is kept and wrapped: only the room page's usersList gets
        // NUM_SEATS_PER_ROOM entries, and every other field asks the saved delegate. The finally
        // block puts it back even when an assertion throws.
        Placeholders.ArrayLength = (owner, field) => owner is UIRoomPage && field.Name == "usersList" ? FriendsChallenges.NUM_SEATS_PER_ROOM : arrayLength(owner, field);
        try
        {
            AcceptInviteChatAndPlay();
        }
        finally
        {
            Placeholders.ArrayLength = arrayLength;
        }
    }

    void AcceptInviteChatAndPlay()
    {
        // Alice starts first; Bob's Peer needs the server she starts.
        StartFacebookClient("alice");
        Peer bob = new Peer(server.TcpPort, "bob");
        // Bob creates the room and takes its id from the ROOM_RESPONSE, then invites Alice by her
        // session user id.
        bob.Send(new req { type = req.type_enum.ROOM_CREATE, room_create_data = new room_create() });
        string roomId = bob.WaitFor(req.type_enum.ROOM_RESPONSE).room_response_data.room_pid;
        bob.Send(new req { type = req.type_enum.ROOM_INVITE_REQUEST, room_invite_request_data = new room_invite_request { room_pid = roomId, host_id = bob.Id, friend_id = PlayerData.Instance.Id } });

        // The tier scroller's prefab carries its scroll view.
        UIManager.Instance.Get<UIRoomPage>().GetComponentInChildren<ScrollerController>(true).gameObject.AddComponent<UnityEngine.UI.ScrollRect>();
        // The invite toast, accepted.
        GolfNotification.NotificationsManager toasts = UIManager.Instance.Show<GolfNotification.NotificationsManager>();
        // The toast can only appear once Bob's invite has reached this client through the server.
        Assert.True(Frames.RunUntil(() => toasts.IsShowingNotificationOfType(GolfNotification.NotificationType.FriendChallange)));
        toasts.Signal_OnAcceptRelease();
        FriendsChallenges room = FriendsManager.Instance.Challenges;
        // Two occupied seats means Bob as host and Alice after accepting.
        Assert.True(Frames.RunUntil(() => room.HasRoom && room.RoomSeats.Count(o => o.CurrentState == Seat.State.Occupied) == 2));
        Assert.Equal(bob.Id, room.RoomHostId);

        // Alice's chat goes out through ChatManager, and Bob must receive it with chat_room_2 as
        // its message_type.
        Manager<ChatManager>.Instance.SendRoomChat(ChatManager.ChatIDs.chat_room_2, ChatManager.ChatCategories.chat_room);
        Assert.Equal((int)ChatManager.ChatIDs.chat_room_2, bob.WaitFor(req.type_enum.ROOM_CHAT_MESSAGE).room_chat_message_data.message_type);
        // Bob's host chat has to reach the room's chat log under his id.
        bob.Send(new req { type = req.type_enum.ROOM_CHAT_MESSAGE, room_chat_message_data = new room_chat_message { user_id = bob.Id, message_type = (int)ChatManager.ChatIDs.chat_host_room_1, message_category = (int)ChatManager.ChatCategories.chat_host_room } });
        Assert.True(Frames.RunUntil(() => room.GetChatMessages().Any(m => m.userId == bob.Id && m.messageId == ChatManager.ChatIDs.chat_host_room_1)));

        // The host picks tier 2 and starts; the match start toast, accepted, takes both into the
        // room's match on that tier.
        bob.Send(new req { type = req.type_enum.ROOM_STATUS_CHANGED, room_status_changed_data = new room_status_changed { room_pid = roomId, tier_id = 2 } });
        // The tier change is awaited before the start request, so the match starts on tier 2.
        Assert.True(Frames.RunUntil(() => room.GetCurrentTierId() == 2));
        bob.Send(new req { type = req.type_enum.ROOM_START_MATCH_REQUEST, room_start_match_request_data = new room_start_match_request { user_id = bob.Id, room_pid = roomId } });
        Assert.True(Frames.RunUntil(() => toasts.IsShowingNotificationOfType(GolfNotification.NotificationType.ChallengeMatchStart)));
        toasts.Signal_OnAcceptRelease();
        // Bob accepts the start as well; only then does the server send GAME_STARTING.
        bob.Send(new req { type = req.type_enum.ROOM_START_MATCH_RESPONSE, room_start_match_response_data = new room_start_match_response { accept = true } });
        game_starting starting = bob.WaitFor(req.type_enum.GAME_STARTING).game_starting_data;
        Assert.Equal(roomId, starting.game_metadata.room_pid);
        // Both id lists are sorted, so the players may come in any order.
        Assert.Equal(new[] { bob.Id, PlayerData.Instance.Id }.OrderBy(o => o), starting.players.Select(p => p.user_id).OrderBy(o => o));
        Assert.Equal(2, starting.game_metadata.tier_id);
        // The client side must also end up on the room's tier.
        Assert.True(Frames.RunUntil(() => GameManager.Instance.CurrentSelectedTierId == 2));
        bob.Close();
    }

    [Fact]
    public void AFriendRowChallengesItsFriendAndAnotherRowShowsTheInviteSent()
    {
        // The room page prefab has one seat per room place (Reset puts the default back).
        Placeholders.ArrayLength = (owner, field) => owner is UIRoomPage && field.Name == "usersList" ? FriendsChallenges.NUM_SEATS_PER_ROOM : 0;
        StartFacebookClient("alice");
        Peer bob = new Peer(server.TcpPort, "bob");
        // Bob is listed as an online friend, and the row is built from the friend data this
        // creates.
        FriendsManager.Instance.OnFriendsListReceived(new List<golf.friend_info> { new golf.friend_info { user_id = bob.Id, display_name = "bob", is_online = true } });
        UIFriendData friend = new UIFriendData { friendData = FriendsManager.Instance.UserFriends.GetFriendData(bob.Id) };
        // The tier scroller's prefab carries its scroll view; the row's, its gift button.
        UIManager.Instance.Get<UIRoomPage>().GetComponentInChildren<ScrollerController>(true).gameObject.AddComponent<UnityEngine.UI.ScrollRect>();
        Func<UIFriendItem> newRow = () =>
        {
            UIFriendItem item = new GameObject("row").AddComponent<UIFriendItem>();
            // Each row gets a Button on its gift button object before use.
            item.giftButtonGo.AddComponent<UnityEngine.UI.Button>();
            return item;
        };

        // Nothing serves avatars here: the row's avatar fails and is asked for again.
        UIFriendItem row = newRow();
        row.Setup(friend);
        // The condition never holds, so RunUntil simply runs frames for the full second, giving
        // the failing avatar request and its retry time to happen before the challenge.
        Frames.RunUntil(() => false, 1f);
        // The challenge becomes a ROOM_INVITE_REQUEST that the server passes on to Bob, who must
        // appear as the invited friend.
        row.Signal_OnChallengeRelease();
        Assert.Equal(bob.Id, bob.WaitFor(req.type_enum.ROOM_INVITE_REQUEST).room_invite_request_data.friend_id);

        UIFriendItem other = newRow();
        other.Setup(friend);
        // A second row for the same friend, after the invite was sent, shows its challenge button
        // as not interactable.
        Assert.False(other.btChallenge.interactable);
        bob.Close();
    }

    [Fact]
    public void ARoomSeatAsksForAFailingAvatarAFewTimesAndDropsAFormerUsersFailure()
    {
        // An avatar server that fails every request, counting them.
        TcpListener avatars = new TcpListener(System.Net.IPAddress.Loopback, 0);
        avatars.Start();
        int requests = 0;
        // Each connection is counted, its request header lines are read up to the blank line, and
        // it gets an empty 404 with Connection: close. Stop makes AcceptTcpClient throw a
        // SocketException, which ends the thread.
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = avatars.AcceptTcpClient())
                    {
                        // Interlocked because the test thread reads the count while this thread
                        // updates it.
                        Interlocked.Increment(ref requests);
                        StreamReader request = new StreamReader(client.GetStream());
                        while (!string.IsNullOrEmpty(request.ReadLine())) { }
                        byte[] notFound = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        client.GetStream().Write(notFound, 0, notFound.Length);
                    }
                }
            }
            catch (SocketException) { }
        }) { IsBackground = true }.Start();
        // The static base URL is saved here and restored in the finally block.
        string avatarBaseUrl = UserAvatar.AvatarBaseUrl;
        // Avatar requests now go to the failing listener.
        UserAvatar.AvatarBaseUrl = "http://127.0.0.1:" + ((System.Net.IPEndPoint)avatars.LocalEndpoint).Port + "/avatars/";
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured so the test can check that no exception text was logged;
        // finally restores the console even when an assertion fails.
        Console.SetOut(log);
        try
        {
            new GameObject("SpriteCacheManager").AddComponent<SpriteCacheManager>();
            FriendsManager.Instance.OnFriendsListReceived(new List<golf.friend_info> { new golf.friend_info { user_id = "2", display_name = "Ann", is_online = true } });
            UIChallengeUser seat = new GameObject("seat").AddComponent<UIChallengeUser>();

            // The seat goes to a user nobody knows while Ann's avatar is asked for.
            seat.Setup(new Seat("2"), 1);
            seat.Setup(new Seat("9"), 1);
            Frames.RunUntil(() => false, 1f);
            Assert.Equal(1, requests);
            Assert.DoesNotContain("Exception:", log.ToString());

            // Ann's avatar is asked for again a few times, then no more.
            seat.Setup(new Seat("2"), 1);
            Frames.RunUntil(() => false, 1f);
            int asked = requests;
            Frames.RunUntil(() => false, 1f);
            Assert.Equal(asked, requests);
        }
        finally
        {
            Console.SetOut(console);
            UserAvatar.AvatarBaseUrl = avatarBaseUrl;
            avatars.Stop();
        }
    }

    [Fact]
    public void ADeclinedInviteLeavesNoRoom()
    {
        StartFacebookClient("alice");
        Peer bob = new Peer(server.TcpPort, "bob");
        bob.Send(new req { type = req.type_enum.ROOM_CREATE, room_create_data = new room_create() });
        string roomId = bob.WaitFor(req.type_enum.ROOM_RESPONSE).room_response_data.room_pid;
        bob.Send(new req { type = req.type_enum.ROOM_INVITE_REQUEST, room_invite_request_data = new room_invite_request { room_pid = roomId, host_id = bob.Id, friend_id = PlayerData.Instance.Id } });
        // The status change sent after the invite is consumed here, so the WaitFor after the
        // decline returns the change the decline caused.
        bob.WaitFor(req.type_enum.ROOM_STATUS_CHANGED);

        GolfNotification.NotificationsManager toasts = UIManager.Instance.Show<GolfNotification.NotificationsManager>();
        Assert.True(Frames.RunUntil(() => toasts.IsShowingNotificationOfType(GolfNotification.NotificationType.FriendChallange)));
        toasts.Signal_OnDeclineRelease();
        // The host sees the invited seat freed.
        Assert.Empty(bob.WaitFor(req.type_enum.ROOM_STATUS_CHANGED).room_status_changed_data.invited_users);
        Assert.False(FriendsManager.Instance.Challenges.HasRoom);
        bob.Close();
    }

    // The toasts and the GDPR wrapper report to analytics, which posts through Goliath.
    static void AddAnalytics()
    {
        // Both analytics components go on one object.
        GameObject analytics = new GameObject("Analytics");
        analytics.AddComponent<GolfGoliath>();
        analytics.AddComponent<GolfAnalytics>();
    }

    /// <summary>
    /// Builds a room-category chat message from the given user with the given message id.
    /// </summary>
    static golf.room_chat_message RoomChat(string userId, int messageId)
    {
        return new golf.room_chat_message { user_id = userId, message_type = messageId, message_category = (int)ChatManager.ChatCategories.chat_room };
    }

    [Fact]
    public void RoomChatWithAnUndefinedIdIsDropped()
    {
        // ChatManager runs alone here: no server, just messages handed to OnChatReceived.
        ChatManager chat = new GameObject("ChatManager").AddComponent<ChatManager>();
        List<ChatManager.ChatMessageInfo> shown = new List<ChatManager.ChatMessageInfo>();
        chat.OnRoomChatMessageReceived += shown.Add;

        // 999 is not a ChatIDs value, so the message must reach neither the event nor the room's
        // chat log.
        chat.OnChatReceived(RoomChat("7", 999));
        Assert.Empty(shown);
        Assert.Empty(FriendsManager.Instance.Challenges.GetChatMessages());

        // A defined id reaches both, exactly once each.
        chat.OnChatReceived(RoomChat("7", (int)ChatManager.ChatIDs.chat_room_1));
        Assert.Equal(ChatManager.ChatIDs.chat_room_1, Assert.Single(shown).messageId);
        Assert.Equal("7", Assert.Single(FriendsManager.Instance.Challenges.GetChatMessages()).userId);
    }

    [Fact]
    public void FriendStatusesStopWhenReceptionIsTurnedOff()
    {
        FriendsManager friends = FriendsManager.Instance;
        List<int> onlineCounts = new List<int>();
        friends.UserFriends.OnFriendsOnlineCountChanged += onlineCounts.Add;
        // Ann arrives online and Bob offline (is_online left false), so the first count reported
        // is 1.
        friends.OnFriendsListReceived(new List<golf.friend_info>
        {
            new golf.friend_info { user_id = "2", display_name = "Ann", is_online = true },
            new golf.friend_info { user_id = "3", display_name = "Bob" }
        });

        // Bob coming online raises the count to 2; "9" is not a friend, so his status changes no
        // count and adds no friend.
        friends.OnFriendOnlineReceived("3", "Bob");
        friends.OnFriendOnlineReceived("9", "Stranger");
        Assert.Equal(new[] { 1, 2 }, onlineCounts);
        Assert.True(friends.UserFriends.GetFriendData("3").StatusDetails.IsChallengable);
        Assert.False(friends.UserFriends.IsFriend("9"));

        // With friend statuses turned off, the next status message zeroes the online count and
        // reports 0.
        friends.NotificationSettings.ShouldReceiveFriendsStatus = false;
        friends.OnFriendOnlineReceived("3", "Bob");
        Assert.Equal(0, friends.UserFriends.OnlineFriendsCount);
        Assert.Equal(new[] { 1, 2, 0 }, onlineCounts);
    }

    [Fact]
    public void AnInvitePutOffDuringAMatchComesBackWhenItEnds()
    {
        UIManager ui = new GameObject("UIManager").AddComponent<UIManager>();
        AddAnalytics();
        // Not started (no login); its state is set to a match without entering one.
        GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
        game.enabled = false;
        // The private state field is set through reflection to Playing, so the game reports a
        // match in progress without one being started.
        typeof(GameStateHandler).GetField("currentGameStateType", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game.State, GameState.GameStateTypes.Playing);
        GolfNotification.NotificationsManager toasts = ui.Show<GolfNotification.NotificationsManager>();

        FriendsManager.Instance.OnRoomInviteReceived(new RoomInviteData("room1", "5", "5"));
        // Each RunFor gives the toasts a tenth of a second of frames to react.
        EngineLoop.RunFor(0.1f);
        Assert.True(toasts.IsShowingNotificationOfType(GolfNotification.NotificationType.FriendChallange));

        // Later hides the invite, and OnMatchFinished shows it again.
        toasts.Signal_OnLaterRelease();
        EngineLoop.RunFor(0.1f);
        Assert.False(toasts.IsShowingNotificationOfType(GolfNotification.NotificationType.FriendChallange));

        FriendsManager.Instance.OnMatchFinished();
        EngineLoop.RunFor(0.1f);
        Assert.True(toasts.IsShowingNotificationOfType(GolfNotification.NotificationType.FriendChallange));
    }

    [Fact]
    public void AGuestWinningAConfiguredLevelBeforeTheLoginPromptStartedIsPromptedOnceItReadsTheConfiguration()
    {
        UIManager ui = new GameObject("UIManager").AddComponent<UIManager>();
        new GameObject("LoginManager").AddComponent<LoginManager>();
        GameObject config = new GameObject("config");
        config.SetActive(false);
        ConfigurationManager.Instance = config.AddComponent<ConfigurationManager>();
        // Levels 3 and 5 are configured; the test wins level 5.
        ConfigurationParser.Initialize(new Dictionary<string, object> { { "general", new List<object> { new Dictionary<string, object> { { "key", "facebookInviteLoginLevels" }, { "value", "3,5" } } } } });
        ConfigurationManager.Instance.GeneralConfigs = new GeneralConfigHandler();
        // DataReady marks the configuration as readable.
        ConfigurationManager.Instance.DataReady = true;
        // The anonymous realm makes the player a guest.
        LoginManager.Instance.PlayerLoginData.realm = create_session.realm_enum.cc_anonymous;
        // The pending flag is private and read through reflection.
        FieldInfo pending = typeof(UIPopupPriorityManager).GetField("facebookInviteLoginPending", BindingFlags.NonPublic | BindingFlags.Instance);

        // The reward page's win makes the component, which has not started yet.
        FacebookInviteLogin.Instance.OnMatchWon(5);
        // The win reported before the component's first frame leaves nothing pending.
        Assert.False((bool)pending.GetValue(ui.UIPopupPriorityManager));
        // After one step the same win sets the pending flag.
        EngineLoop.Step();
        FacebookInviteLogin.Instance.OnMatchWon(5);
        Assert.True((bool)pending.GetValue(ui.UIPopupPriorityManager));
    }

    [Fact]
    public void DeniedAdConsentRefusesTheNextRewardedVideo()
    {
        UIManager ui = new GameObject("UIManager").AddComponent<UIManager>();
        AddAnalytics();
        GolfGDPR gdpr = new GameObject("GolfGDPR").AddComponent<GolfGDPR>();
        gdpr.SetConfigurationParameters(new PrivacyPolicyParameters(), new AdConsentParameters { repetitionsRequestsInterval = 2 });
        // Session data with progressive-reward data is given before the "progressiveReward" video
        // is asked for.
        GolfVideoAds.Instance.OnDataFromSessionStateReceived(new golf.video_ads_data { video_progressive_reward_data = new golf.video_progressive_reward_data() });

        // The call with false shows the privacy policy popup, where the test denies.
        gdpr.ShowTargetedAdsPopup(false);
        ui.Get<UIPrivacyPolicyPopup>().Signal_OnDenyRelease();
        Assert.False(ui.IsActiveInScene<UIPrivacyPolicyPopup>());
        Assert.False(VideoAdsManager.TargetedAdsConsentIsGiven);

        // result starts at Completed, so the DidNotStart check proves the refusal called back
        // before ShowRewardedVideo returned.
        VideoPlayResult result = VideoPlayResult.Completed;
        GolfVideoAds.Instance.ShowRewardedVideo("progressiveReward", r => result = r);
        Assert.Equal(VideoPlayResult.DidNotStart, result);
        // The refused video also opens the negative targeted-ads popup.
        Assert.True(ui.IsActiveInScene<UITargetAdsNegativePopup>());

        // Consent given again from the options screen lets the video play.
        gdpr.ShowTargetedAdsPopup(true);
        ui.Get<UITargetAdsPopup>().Signal_OnAllowRelease();
        Assert.True(VideoAdsManager.TargetedAdsConsentIsGiven);
        GolfVideoAds.Instance.ShowRewardedVideo("progressiveReward", r => result = r);
        Assert.Equal(VideoPlayResult.Completed, result);
    }

    [Fact]
    public void InterstitialsStayOffForPurchasers()
    {
        // Three played matches are recorded first, enough for an interstitial once purchases allow
        // it.
        for (int i = 0; i < 3; i++)
            GolfVideoAds.Instance.IncrementNumberOfPlayedMatches();

        // The session-state flag marks the player as a purchaser, which disables interstitials;
        // false enables them again.
        GolfInApps.Instance.OnSessionStateReceived(true);
        Assert.False(new GolfGDPR.GameInteractions().GetInterstitialsAreEnabled());
        Assert.False(GolfVideoAds.Instance.ShouldShowInterstitial);

        GolfInApps.Instance.OnSessionStateReceived(false);
        Assert.True(new GolfGDPR.GameInteractions().GetInterstitialsAreEnabled());
        Assert.True(GolfVideoAds.Instance.ShouldShowInterstitial);

        // An interstitial that played restarts the count.
        GolfVideoAds.Instance.OnInterstitialVideoShown(VideoPlayResult.Completed);
        Assert.False(GolfVideoAds.Instance.ShouldShowInterstitial);
    }
}
