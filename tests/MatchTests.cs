/*
 * Holds two test classes. MatchTests builds a bare GameManager whose ThePlayer has ID 1, reaches
 * private members through reflection, and steps EngineLoop by hand for input, physics and fades.
 * MatchHostTests copies the shipped server configuration into a temporary folder and cuts its hole
 * list to one. It then points a GameServer at that copy, starts the game and taps guest login, so
 * every test begins at the tutorial's first shot. Most host tests play that shot with Shoot, wait
 * for UIMain, and drive matches with Commands.Run taps and Frames.PlayUntil waits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using golf;
using UnityEngine;
using Xunit;

// Rules the match jobs rest on, through the first commit's GameManager, InputBall, InputProvider,
// ball, club stats and camera cover, and the tutorial's start from the session state.
[Collection("Engine")]
public class MatchTests : IDisposable
{
    /// <summary>
    /// This is the GameManager every MatchTests test works through. Its player with ID 1 is the one
    /// the rank tests treat as local.
    /// </summary>
    readonly GameManager gm;

    public MatchTests()
    {
        EngineLoop.Reset();
        EngineLoop.ShowLogs = false;
        gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.ThePlayer = NewPlayer(1);
    }

    public void Dispose()
    {
        EngineLoop.Reset();
    }

    /// <summary>
    /// The ID is the value that rank_data.match_id is matched against in the rank tests.
    /// </summary>
    static GolfPlayer NewPlayer(uint id)
    {
        GolfPlayer player = new GameObject("player" + id).AddComponent<GolfPlayer>();
        player.ID = id;
        return player;
    }

    /// <summary>
    /// The private GetRankPlayerList is called through reflection. Reflection writes the out value
    /// back into the args array, so args[1] is read only after Invoke returns.
    /// </summary>
    List<PlayerInRankData> GetRankPlayerList(List<rank_data> rank, out int playerRank)
    {
        // The 0 only fills the out slot.
        object[] args = { rank, 0 };
        object ranks = typeof(GameManager).GetMethod("GetRankPlayerList", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(gm, args);
        playerRank = (int)args[1];
        return (List<PlayerInRankData>)ranks;
    }

    static rank_data Rank(uint id, int points, int position, float time)
    {
        return new rank_data { match_id = id, points = points, position = position, time = time };
    }

    [Fact]
    public void RanksSortByFewestPointsInStandardAndMostInRushTiesByTime()
    {
        List<GolfPlayer> others = (List<GolfPlayer>)typeof(GameManager).GetField("otherPlayers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gm);
        others.Add(NewPlayer(2));
        others.Add(NewPlayer(3));
        // In standard mode, fewest points come first. Id 2 (3 points) leads, and ids 3 and 1 tie
        // at 5 points, where 5 s beats 10 s, giving 2, 3, 1. In rush mode, most points come first,
        // giving 3, 1, 2. Id 9 has no player and is dropped.
        List<rank_data> rank = new List<rank_data> { Rank(1, 5, 3, 10f), Rank(2, 3, 1, 20f), Rank(3, 5, 2, 5f), Rank(9, 1, 1, 1f) };

        gm.SelectedGameplayType = GameManager.GameplayTypes.standard;
        int playerRank;
        List<PlayerInRankData> standard = GetRankPlayerList(rank, out playerRank);
        // Unknown players are left out; the local rank is the server's position.
        Assert.Equal(new uint[] { 2, 3, 1 }, standard.ConvertAll(r => r.Player.ID).ToArray());
        Assert.Equal(3, playerRank);

        gm.SelectedGameplayType = GameManager.GameplayTypes.rush;
        List<PlayerInRankData> rush = GetRankPlayerList(rank, out playerRank);
        Assert.Equal(new uint[] { 3, 1, 2 }, rush.ConvertAll(r => r.Player.ID).ToArray());
    }

    [Fact]
    public void MatchResultsGivePrizeByRankAndLevelUp()
    {
        GameObject configGo = new GameObject("config");
        // Adding the component to an inactive object holds back its Awake, so Instance is set by
        // hand on the next line.
        configGo.SetActive(false);
        ConfigurationManager config = configGo.AddComponent<ConfigurationManager>();
        ConfigurationManager.Instance = config;
        // The file comes from the repository's data folder, which FindRoot locates from this
        // source file.
        string json = File.ReadAllText(Path.Combine(FindRoot(), "data", "config", "2", "GameConfiguration.json"));
        // Only the object under gameConfig is handed to the parser.
        ConfigurationParser.Initialize((Dictionary<string, object>)((Dictionary<string, object>)SBS.JSON.Json.Deserialize(json))["gameConfig"]);
        config.TiersConfigs = new TiersConfigurationHandler();
        new GameObject("audio").AddComponent<GameAudioManager>();
        gm.CurrentSelectedTierId = 1;
        gm.SelectedGameplayType = GameManager.GameplayTypes.standard;
        List<user_info_update> progression = new List<user_info_update>
        {
            new user_info_update { type = user_info_update.type_enum.xp, delta_amount = 5, final_amount = 25 },
            new user_info_update { type = user_info_update.type_enum.level, delta_amount = 1, final_amount = 2 },
        };
        MethodInfo update = typeof(GameManager).GetMethod("UpdateLastMatchResults", BindingFlags.NonPublic | BindingFlags.Instance);

        // Position 2 selects Prizes[1], the second prize. The 5001 comes back as BoxEarned. The xp
        // row gives XpEarned 5, and the level row's final amount 2 with delta 1 gives PrevLevel 1
        // and NewLevel 2.
        update.Invoke(gm, new object[] { new List<rank_data> { Rank(1, 4, 2, 0f) }, 5001, progression });
        MatchResultsData results = gm.LastMatchResults;
        Assert.Equal(2, results.PlayerRank);
        Assert.Equal(config.TiersConfigs.TiersConfigByID[1].Prizes[1], results.Winnings);
        Assert.Equal(5, results.XpEarned);
        Assert.True(results.IsLevellingUp);
        Assert.Equal(1, results.PrevLevel);
        Assert.Equal(2, results.NewLevel);
        Assert.True(results.WonGame);
        Assert.Equal(5001, results.BoxEarned);

        // A rank past the prize list wins nothing.
        update.Invoke(gm, new object[] { new List<rank_data> { Rank(1, 9, 4, 0f) }, -1, new List<user_info_update>() });
        Assert.Equal(0, gm.LastMatchResults.Winnings);
        Assert.False(gm.LastMatchResults.WonGame);
    }

    [Fact]
    public void ADragShorterThanTheThresholdFiresNoShot()
    {
        new GameObject("constants").AddComponent<GameConstants>();
        GolfPlayer player = gm.ThePlayer;
        Rigidbody ball = player.BallRigidbody;
        ball.gameObject.AddComponent<BallPhysics>();
        // The private ballCollision field is pointed at the new component through reflection.
        typeof(GolfPlayer).GetField("ballCollision", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(player, ball.gameObject.AddComponent<BallCollision>());
        // A kinematic body is not moved by gravity, so the ball stays where the camera projects
        // it.
        ball.isKinematic = true;
        new GameObject("ShotCursorArrow").AddComponent<ShotCursor>().transform.parent = player.transform;
        InputsManager inputs = new GameObject("inputs").AddComponent<InputsManager>();
        CameraManager cameras = new GameObject("cameras").AddComponent<CameraManager>();
        cameras.Initialize();
        // No menu: GameManager.Start would turn the inputs off.
        gm.enabled = false;
        // One step runs the new components' start-up before the inputs are switched on and the
        // countdown is cleared.
        EngineLoop.Step();
        inputs.SetInputEnabled(true);
        gm.IsInCountDown = false;

        // Each drag starts on the ball's own screen position.
        Vector2 ballOnScreen = cameras.MainCamera.WorldToScreenPoint(ball.transform.position);
        InputBall input = inputs.InputBall;
        // Power is (drag / 300 px)²: 60 px gives 0.04, under the 0.06 threshold; 200 px gives 0.44.
        Drag(ballOnScreen, ballOnScreen + new Vector2(0, -60));
        Assert.False(input.IsShooting);
        Drag(ballOnScreen, ballOnScreen + new Vector2(0, -200));
        Assert.True(input.IsShooting);
    }

    [Fact]
    public void ABallOnASteepSlopeReadsTheSlopeAndSpinsAtItsAngularVelocity()
    {
        new GameObject("constants").AddComponent<GameConstants>();
        gm.enabled = false;
        GolfPlayer player = gm.ThePlayer;
        player.enabled = false;
        // The value 1 << 30 is the mask bit for layer 30, the layer the slope is put on.
        player.GodRayMask = 1 << 30;
        Rigidbody ball = player.BallRigidbody;
        ball.gameObject.AddComponent<SphereCollider>().radius = 0.1f;
        BallPhysics physics = ball.gameObject.AddComponent<BallPhysics>();
        BallCollision collision = ball.gameObject.AddComponent<BallCollision>();
        // A 60 degree slope: the ray straight down misses it, the ray toward the contact hits it.
        GameObject slope = new GameObject("slope");
        slope.layer = 30;
        slope.AddComponent<BoxCollider>().size = new Vector3(20f, 1f, 20f);
        slope.transform.rotation = Quaternion.Euler(0f, 0f, 60f);
        // The ball sits 0.6 units along the slope's tilted up direction. That is the box's half
        // thickness of 0.5 plus the ball radius of 0.1, so the ball touches the face.
        ball.transform.position = slope.transform.rotation * Vector3.up * 0.6f;
        // Two tenths of a second of frames give the collision time to report before the angle is
        // read.
        EngineLoop.RunFor(0.2f);
        // The range allows 5 degrees either side of the 60 degree tilt.
        Assert.InRange(collision.SlopeAngle, 55f, 65f);

        // 5 rad/s for 0.2 s turns the ball by 1 rad.
        ball.isKinematic = true;
        Quaternion start = ball.transform.rotation;
        physics.AngularVelocity = new Vector3(0f, 5f, 0f);
        EngineLoop.RunFor(0.2f);
        // One radian is about 57.3 degrees, which is why the range is 55 to 60.
        Assert.InRange(Vector3.Angle(start * Vector3.forward, ball.transform.rotation * Vector3.forward), 55f, 60f);
    }

    [Fact]
    public void TheParabolicPowerConfigAskedForIsTheOneOfItsIndex()
    {
        ClubStatHandler stats = new GameObject("stats").AddComponent<ClubStatHandler>();
        // The private list is an instance of ClubStatConfigList<ClubStatParabolicPowerConfig>,
        // whose configs field is reached on the next line.
        object list = typeof(ClubStatHandler).GetField("parabolicPowerConfigList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(stats);
        ClubStatParabolicPowerConfig second = new ClubStatParabolicPowerConfig();
        ((List<ClubStatParabolicPowerConfig>)typeof(ClubStatConfigList<ClubStatParabolicPowerConfig>).GetField("configs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list)).Add(second);
        // Assert.Same checks identity, so a copy, or any other element returned for index 1,
        // fails.
        Assert.Same(second, typeof(ClubStatHandler).GetMethod("GetParabolicPowerConfig", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(stats, new object[] { 1 }));
    }

    [Fact]
    public void ACoverFadedOutAndBackKeepsEachRenderersColour()
    {
        CameraCoverObject cover = new GameObject("cover").AddComponent<CameraCoverObject>();
        // This flag selects the fade path that these checks cover.
        cover.LerpTransparentLikeDiablo = true;
        cover.Renderers = new List<MeshRenderer> { new GameObject("red").AddComponent<MeshRenderer>(), new GameObject("blue").AddComponent<MeshRenderer>() };
        cover.Renderers[0].material.SetColor("_color", Color.red);
        cover.Renderers[1].material.SetColor("_color", Color.blue);
        // One step lets the cover and renderers start before the fade is asked for.
        EngineLoop.Step();
        cover.OnTargetBeeinCovered();
        EngineLoop.RunFor(1f);
        // One second is expected to take the fade all the way to zero alpha.
        Assert.Equal(0f, cover.Renderers[1].material.GetColor("_color").a);
        cover.OnTargetBeeinView();
        EngineLoop.RunFor(1f);
        // Exact equality after the fade back shows each renderer got its own colour, not the
        // other's or a shared one.
        Assert.Equal(Color.red, cover.Renderers[0].material.GetColor("_color"));
        Assert.Equal(Color.blue, cover.Renderers[1].material.GetColor("_color"));
    }

    [Fact]
    public void ASecondInputProviderLeavesTheFirstAsTheInstance()
    {
        InputProvider first = new GameObject("input").AddComponent<InputProvider>();
        new GameObject("input2").AddComponent<InputProvider>();
        // Both providers exist before the step, and the first one must still be the Instance after
        // it.
        EngineLoop.Step();
        Assert.Same(first, InputProvider.Instance);
    }

    /// <summary>
    /// The press, move and release each happen on their own step, so the input sees down, drag and
    /// up in that order.
    /// </summary>
    static void Drag(Vector2 from, Vector2 to)
    {
        EngineLoop.SetPointer(from, true);
        EngineLoop.Step();
        EngineLoop.SetPointer(to, true);
        EngineLoop.Step();
        EngineLoop.SetPointer(to, false);
        EngineLoop.Step();
    }

    [Fact]
    public void AFirstSessionEntersTheTutorialAndACompletedOneDoesNotStartAgain()
    {
        // Index 0 with no completed tutorials starts the first gameplay tutorial.
        TutorialManager.Instance.SessionStart(0, new List<int>());
        Assert.True(TutorialManager.Instance.IsInState(typeof(FirstGameplayTutorial)));

        // Index 3 with tutorials 0, 1 and 2 completed leaves no tutorial state.
        TutorialManager.Instance.SessionStart(3, new List<int> { 0, 1, 2 });
        Assert.Null(TutorialManager.Instance.GetTutorialStateType());
        Assert.False(TutorialManager.Instance.IsInState(typeof(FirstGameplayTutorial)));
    }

    /// <summary>
    /// CallerFilePath fills in this source file's path at compile time. Two GetDirectoryName calls
    /// climb from the tests folder to the folder above it.
    /// </summary>
    static string FindRoot([CallerFilePath] string testFile = "")
    {
        return Path.GetDirectoryName(Path.GetDirectoryName(testFile));
    }
}

// The match jobs from the started program: the host's scenes in-process against the server stand-in.
[Collection("Engine")]
public class MatchHostTests : IDisposable
{
    /// <summary>
    /// One server per test instance, stopped in Dispose.
    /// </summary>
    readonly GolfServer.GameServer server = new GolfServer.GameServer();
    readonly string data = Path.Combine(Path.GetTempPath(), "golf-match-" + Guid.NewGuid().ToString("N"));

    public MatchHostTests()
    {
        EngineLoop.Reset();
        EngineLoop.ShowLogs = false;
        // The server's configuration with one hole in the forest, so a match is one hole long.
        string config = Path.Combine(data, "server-config");
        // This is the shipped configuration copied next to the test binaries.
        string shipped = Path.Combine(AppContext.BaseDirectory, "config");
        Directory.CreateDirectory(Path.Combine(config, "2"));
        File.Copy(Path.Combine(shipped, "latest.txt"), Path.Combine(config, "latest.txt"));
        // The file is parsed as a mutable JSON tree so that only the hole list changes and every
        // other setting stays as shipped.
        System.Text.Json.Nodes.JsonNode doc = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(Path.Combine(shipped, "2", "GameConfiguration.json")));
        System.Text.Json.Nodes.JsonArray holes = doc["gameConfig"]["holesList"].AsArray();
        // Index 1 is removed until a single hole remains. For example, three holes drop to one
        // after two removals.
        while (holes.Count > 1)
        {
            holes.RemoveAt(1);
        }
        File.WriteAllText(Path.Combine(config, "2", "GameConfiguration.json"), doc.ToJsonString());
        // The private configFolder field is set through reflection before Start, so the server
        // serves the trimmed copy.
        typeof(GolfServer.GameServer).GetField("configFolder", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(server, config);
        server.Start(0, 0, 0);
        GolfHost.Game.Start("127.0.0.1", server.TcpPort, server.UdpPort, server.HttpPort, data, null);
        // Every test begins from the guest login tapped here.
        Frames.PlayUntil(() => UIManager.Instance.IsActiveInScene<UILoginPage>(), 10f);
        GolfHost.Commands.Run("tap UILoginPage OnBtGuestLoginRelease");
    }

    public void Dispose()
    {
        if (GolfNetworkManager.Instance != null && GolfNetworkManager.Instance.NetworkManager != null)
        {
            GolfNetworkManager.Instance.NetworkManager.CloseConnections();
        }
        EngineLoop.Reset();
        server.Stop();
        // The constructor's CreateDirectory made this folder, so it exists here.
        Directory.Delete(data, true);
    }

    // A drag from the ball toward the camera, two thirds of the longest drag: the ball goes straight at the cup.
    static void Shoot()
    {
        Vector2 ball = CameraManager.Instance.MainCamera.WorldToScreenPoint(GameManager.Instance.ThePlayer.BallRigidbody.transform.position);
        // InvariantCulture keeps '.' as the decimal point in the command text under any machine
        // culture. The end point is 267 pixels lower on the screen than the ball.
        GolfHost.Commands.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1} {0} {2}", ball.x, ball.y, ball.y - 267));
    }

    [Fact]
    public void AStandardMatchOfOneHoleIsPlayedFromTheTutorialToTheRewardPage()
    {
        // This first shot is the tutorial's.
        Assert.True(Frames.PlayUntil(() => GameManager.Instance != null && GameManager.Instance.ThePlayer.CanShoot(), 10f));
        Shoot();
        Assert.True(Frames.PlayUntil(() => UIManager.Instance.IsActiveInScene<UIMain>(), 8f));

        GolfHost.Commands.Run("tap UIMain Signal_OnBtModeRelease standard");
        // A level 1 player's tap on the tier 3 card meets its level lock.
        GolfHost.Commands.Run("tap UITierItem/tier_3 Signal_OnBtTierRelease");
        // This is checked right after the tap, with no frames run between them.
        Assert.False(UIManager.Instance.IsActiveInScene<UIMatchmaking>());
        GolfHost.Commands.Run("tap UITierItem/tier_1 Signal_OnBtTierRelease");
        Assert.True(UIManager.Instance.IsActiveInScene<UIMatchmaking>());
        Assert.True(Frames.PlayUntil(() => GameManager.Instance.ThePlayer.CanShoot(), 20f));
        Shoot();
        // A bot that misses holds the hole until the 30 s sudden death runs out.
        Assert.True(Frames.PlayUntil(() => UIManager.Instance.IsActiveInScene<UIRewardPage>(), 45f));
        Assert.Equal(1, GameManager.Instance.LastMatchResults.PlayerRank);
        // The wallet is read from the server's account, not from the client's copy.
        Assert.Equal(600UL, server.FindAccount("1001").SoftCurrency);
    }

    [Fact]
    public void ATierCardCountsTheWinsLeftAtItsNextDifficulty()
    {
        Assert.True(Frames.PlayUntil(() => GameManager.Instance != null && GameManager.Instance.ThePlayer.CanShoot(), 10f));
        Shoot();
        Assert.True(Frames.PlayUntil(() => UIManager.Instance.IsActiveInScene<UIMain>(), 8f));

        // Tier 1 asks for 1, 2 and 3 wins: two wins complete the first and start the second.
        TierConfig tier = ConfigurationManager.Instance.TiersConfigs.TiersConfigByID[1];
        // Both wins are recorded on the client only. The first win completes the 1-win step and
        // the second is 1 of the 2 the next step needs, leaving 1.
        PlayerData.Instance.AddMatchWonForTier(tier);
        PlayerData.Instance.AddMatchWonForTier(tier);
        GolfHost.Commands.Run("tap UIMain Signal_OnBtModeRelease standard");
        Assert.Contains("(UITierItem/tier_1) tfRemainingStars: 1", GolfHost.Commands.Run("screen"));
    }

    [Fact]
    public void AfterAHoleEndedBySuddenDeathTheNextHoleTakesTheShot()
    {
        // The shipped three holes, so the match goes on after the first.
        File.Copy(Path.Combine(AppContext.BaseDirectory, "config", "2", "GameConfiguration.json"), Path.Combine(data, "server-config", "2", "GameConfiguration.json"), true);
        Assert.True(Frames.PlayUntil(() => GameManager.Instance != null && GameManager.Instance.ThePlayer.CanShoot(), 10f));
        Shoot();
        Assert.True(Frames.PlayUntil(() => UIManager.Instance.IsActiveInScene<UIMain>(), 8f));
        GolfHost.Commands.Run("tap UIMain Signal_OnBtModeRelease standard");
        GolfHost.Commands.Run("tap UITierItem/tier_1 Signal_OnBtTierRelease");
        Assert.True(Frames.PlayUntil(() => GameManager.Instance.ThePlayer.CanShoot(), 20f));

        // The sudden death a HOLE_COMPLETED starts, at its last second; then the server's NEXT_HOLE for its end.
        typeof(GameManager).GetMethod("StartSuddenDeathTimer", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(GameManager.Instance, null);
        // Setting the remaining time to 1.05 seconds lets the timer end inside the 2 second wait.
        typeof(UIIngame).GetField("suddenDeathTimer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(UIManager.Instance.Get<UIIngame>(), 1.05f);
        Assert.True(Frames.PlayUntil(() => GameManager.Instance.SuddenDeathTimerEnded, 2f));
        List<GolfServer.ClientConnection> clients = (List<GolfServer.ClientConnection>)typeof(GolfServer.GameServer).GetField("clients", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
        // The server's private EndStandardHole is called on the match of the first client that is
        // in one.
        typeof(GolfServer.GameServer).GetMethod("EndStandardHole", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(server, new object[] { clients.First(c => c.Match != null).Match });
        // The test waits for both the cleared flag and a new chance to shoot, so the shot lands on
        // the next hole.
        Assert.True(Frames.PlayUntil(() => !GameManager.Instance.SuddenDeathTimerEnded && GameManager.Instance.ThePlayer.CanShoot(), 10f));
        Shoot();
        // A count of 1 shows the shot on the new hole was taken and counted from zero.
        Assert.Equal(1, GameManager.Instance.ThePlayer.ShotsCount);
    }

    [Fact]
    public void AMatchQuitThenStartedAgainBuffersEachChatMessageOnce()
    {
        Assert.True(Frames.PlayUntil(() => GameManager.Instance != null && GameManager.Instance.ThePlayer.CanShoot(), 10f));
        Shoot();
        Assert.True(Frames.PlayUntil(() => UIManager.Instance.IsActiveInScene<UIMain>(), 8f));
        // The first pass quits through the pause and quit popups. The second pass stays in its
        // match.
        for (int match = 0; match < 2; match++)
        {
            GolfHost.Commands.Run("tap UIMain Signal_OnBtModeRelease standard");
            GolfHost.Commands.Run("tap UITierItem/tier_1 Signal_OnBtTierRelease");
            Assert.True(Frames.PlayUntil(() => GameManager.Instance.ThePlayer.CanShoot(), 20f));
            if (match == 0)
            {
                GolfHost.Commands.Run("tap UIIngame Signal_OnBtExitRelease");
                GolfHost.Commands.Run("tap UIPausePopup Signal_OnBtQuitRelease");
                GolfHost.Commands.Run("tap UIQuitPopupInGame Signal_OnBtConfirmRelease");
                Assert.True(Frames.PlayUntil(() => UIManager.Instance.IsActiveInScene<UIMain>(), 8f));
            }
        }

        // One classic chat message from user "7" is delivered directly, during the second match.
        ChatManager.Instance.OnChatReceived(new chat_message_notification { user_id_from = "7", message_type = (int)ChatManager.ChatIDs.chat_classic_1, message_category = (int)ChatManager.ChatCategories.chat_classic });
        List<ChatManager.ChatMessageInfo> buffered = (List<ChatManager.ChatMessageInfo>)typeof(GameManager).GetField("chatReceivedPlaying", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameManager.Instance);
        // Assert.Single fails if the message was buffered more than once, as two copies would be
        // if the quit match's handling also kept it.
        Assert.Equal("7", Assert.Single(buffered).userId);
    }

    [Fact]
    public void AHoleWithNoConfigurationIsSkippedAndTheOthersLoad()
    {
        Assert.True(Frames.PlayUntil(() => GameManager.Instance != null && GameManager.Instance.ThePlayer.CanShoot(), 10f));
        Shoot();
        Assert.True(Frames.PlayUntil(() => UIManager.Instance.IsActiveInScene<UIMain>(), 8f));
        bool? loaded = null;
        // The handler fills the nullable flag, so null means the event has not fired yet.
        StageManager.Instance.AllHolesLoaded += success => loaded = success;
        // Hole 99 has no configuration, so only hole 1 can load.
        StageManager.Instance.Load(new[] { 1, 99 });
        Assert.True(Frames.PlayUntil(() => loaded != null, 5f));
        Assert.True(loaded);
        Assert.Equal(1, StageManager.Instance.CurrentHoleId);
    }

    [Fact]
    public void AQueueShortOfTheFeeIsRefusedAndAPaidOneTakesItFromTheWallet()
    {
        Assert.True(Frames.PlayUntil(() => GameManager.Instance != null && GameManager.Instance.ThePlayer.CanShoot(), 10f));
        Shoot();
        Assert.True(Frames.PlayUntil(() => UIManager.Instance.IsActiveInScene<UIMain>(), 8f));
        // A wallet of 10 is below the 50 fee for the rush tier 2 queue.
        server.FindAccount("1001").SoftCurrency = 10;
        GolfHost.Commands.Run("tap UIMain Signal_OnBtModeRelease rush");
        GolfHost.Commands.Run("tap UITierItem/tier_2 Signal_OnBtTierRelease");
        // The refusal shows a feedback popup, opens no matchmaking, and leaves the server's wallet
        // at 10.
        Assert.True(Frames.PlayUntil(() => UIManager.Instance.IsActiveInScene<UIFeedbackPopup>(), 5f));
        Assert.False(UIManager.Instance.IsActiveInScene<UIMatchmaking>());
        Assert.Equal(10UL, server.FindAccount("1001").SoftCurrency);

        // Paid, the fee of 50 leaves the wallet as the match starts.
        server.FindAccount("1001").SoftCurrency = 500;
        GolfHost.Commands.Run("tap UIMain Signal_OnBtModeRelease rush");
        GolfHost.Commands.Run("tap UITierItem/tier_2 Signal_OnBtTierRelease");
        // The expected balance is 500 less the 50 fee, which is 450. The client's copy is awaited
        // first, then the server's wallet is checked.
        Assert.True(Frames.PlayUntil(() => PlayerData.Instance.CurrenciesData.SoftCurrency == 450UL, 10f));
        Assert.Equal(450UL, server.FindAccount("1001").SoftCurrency);
    }
}
