/*
 * Runs a match session as a scene-wide singleton. Awake attaches the state handler that every
 * phase change here goes through, and Start resets to the menu and begins login. When the server's
 * game-start message arrives, a coroutine fades the screen, creates the match clock, picks
 * standard or rush play, starts a repeating network poll over opponents and begins buffering
 * in-game chat. Ending a match moves to the Reward state and hands the buffered chat to the reward
 * page, while most quit paths pause the clock, stop the poll and clear the stage. Server rankings
 * are mapped onto local player objects, and two helpers turn durations into localized text.
 */
using System;
using golf;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Mit_VideoAds.Utils;
using Location;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the latest instance; several methods here read fields through it even from
    /// inside instance code.
    /// </summary>
    public static GameManager Instance = null;

    /// <summary>
    /// Taken from the server's game_started countdown and reused for the countdown shown at each
    /// later hole of a standard match.
    /// </summary>
    public static float COUNTDOWN_DURATION_MS;
    /// <summary>
    /// In seconds; used as the wait before the player indicator appears and as the fade length when
    /// a match ends or is quit.
    /// </summary>
    public const float additionalCountdown = 0.3f;

    /// <summary>
    /// Instantiated once for each opponent in AddPlayer.
    /// </summary>
    [SerializeField] private GameObject GolfPlayerPrefab;

    public GolfPlayer ThePlayer = null;
    public Elements3D Elements3DRef = null;

    public enum GameplayTypes
    {
        none = -1,
        standard = 0,
        rush = 1,
        practice = 2
    }

    public MatchResultsData LastMatchResults = null;

    public bool IsInCountDown = false;
    public bool SuddenDeathTimerEnded = false;
    public bool SessionStateArrived;
    public bool UserInfoArrived;

    /// <summary>
    /// Added as a component in Awake; CurrentGameState, IsOffgame and every state change here read
    /// it, so none of them may run before Awake.
    /// </summary>
    private GameStateHandler gameState = null;
    /// <summary>
    /// Created anew each time a match starts; GetMatchTime returns 0 while it is still null.
    /// </summary>
    private MatchTime matchTime = null;
    /// <summary>
    /// Fetched in Start, so the sudden-death and countdown calls that go through it need Start to
    /// have run.
    /// </summary>
    private UIIngame uiIngamePage = null;
    public int CurrentSelectedTierId = 1;

    public IngameRankManager rankManager;

    /// <summary>
    /// Reset to an empty list on each game start and filled by UpdatePlayerQuitStatus.
    /// </summary>
    public List<PlayerLeftInfo> PlayerThatHaveLeft = new List<PlayerLeftInfo>();
    /// <summary>
    /// Holds the opponents created by AddPlayer; the local player is kept separately in ThePlayer.
    /// </summary>
    private List<GolfPlayer> otherPlayers = new List<GolfPlayer>();

    /// <summary>
    /// Chat messages that arrive during play, replayed into the reward page when the match ends.
    /// </summary>
    private List<ChatManager.ChatMessageInfo> chatReceivedPlaying = new List<ChatManager.ChatMessageInfo>();

    /// <summary>
    /// Seconds between udpLoop calls, so about six or seven calls a second.
    /// </summary>
    private float udpFrequence = 0.15f;
    internal void ResetSuddenDeathTimer()
    {
        uiIngamePage.ResetSuddenDeathTimer();
    }

    public GameStateHandler State { get { return gameState; } }
    /// <summary>
    /// True only in the Menu or Reward state.
    /// </summary>
    public bool IsOffgame { get { return CurrentGameState == GameState.GameStateTypes.Menu || CurrentGameState == GameState.GameStateTypes.Reward; } }
    public bool IsStartedPlaying { get; set; }
    public GameState.GameStateTypes CurrentGameState { get { return gameState.CurrentGameStateType; } }
    public GameplayTypes SelectedGameplayType { get; set; }

    public bool IsFriendMatch { get; set; }

    /// <summary>
    /// Unity runs Awake before Start, so Instance and the state handler already exist when other
    /// components start.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        gameState = this.gameObject.AddComponent<GameStateHandler>();
        gameState.Initialize();
    }

    /// <summary>
    /// ResetAll forces the Menu state and clears any stage before login begins.
    /// </summary>
    void Start()
    {
        ResetAll();
        Debug.LogWarning("**** CONNECTION - GameManager InitialLogin");
        LoginManager.Instance.InitialLogin();
        uiIngamePage = UIManager.Instance.Get<UIIngame>();

        UIManager.Instance.Show<GolfNotification.NotificationsManager>();
    }

    IEnumerator LoadLevel()
    {
        yield return new WaitForEndOfFrame();

        // Polls once per frame until configuration data is ready, then waits for network
        // reachability, and finally waits two more seconds before logging in.
        while (ConfigurationManager.Instance.DataReady == false)
        {
            yield return new WaitForEndOfFrame();
        }

        while(Application.internetReachability == NetworkReachability.NotReachable) {
            yield return null;
        }
        yield return new WaitForSeconds(2f);
        LoginManager.Instance.InitialLogin();
    }

    //Setup Functions
    internal void StartSuddenDeathTimer()
    {
        uiIngamePage.StartSuddenDeath();
    }

    internal void InitializeSuddenDeath(int sudden_death_time)
    {
        uiIngamePage.InitializeSuddenDeathTimer(sudden_death_time);
    }

    /// <summary>
    /// Stores the server countdown and defers match setup by the sync wait the network manager
    /// computes.
    /// </summary>
    public void StartGameReceived(golf.game_started gameStartedData)
    {
        UIManager.Instance.Fader.FadeIn(0.2f, Color.black);

        float syncWaitTime = GolfNetworkManager.Instance.ComputeSyncWaitTime();
        COUNTDOWN_DURATION_MS = gameStartedData.countdown;
        StartCoroutine(GameStartedReceivedDelayed(gameStartedData, syncWaitTime));
        PlayerThatHaveLeft = new List<PlayerLeftInfo>();
    }

    /// <summary>
    /// The black fade covers 0.2 s plus the sync wait while the matchmaking and loading screens are
    /// hidden; for example, a 0.3 s sync wait hides them after 0.5 s.
    /// </summary>
    private IEnumerator GameStartedReceivedDelayed(golf.game_started data, float syncWaitTime)
    {
        UIManager.Instance.Fader.FadeIn(0.2f, Color.black);
        yield return new WaitForSeconds(0.2f + syncWaitTime);
        UIManager.Instance.Hide<UIMatchmaking>();
        UIManager.Instance.Hide<UILoadingScreen>();
        UIManager.Instance.Fader.FadeOut(0.5f, Color.black);

        matchTime = new MatchTime();
        matchTime.Initialize();

        if (GolfRateIt.Instance != null)
            GolfRateIt.Instance.OnNewGameStarted();

        // Only standard takes the first branch; rush, practice and none all start a rush match.
        switch (SelectedGameplayType)
        {
            case GameplayTypes.standard:
                StartGameStandard();
                break;
            default:
                StartGameRush();
                break;
        }

        // Moving objects receive the new clock so that they run on match time.
        Manager<MovingOBJManager>.Instance.OnMatchStart(matchTime);
        SuddenDeathTimerEnded = false;
        UIManager.Instance.Show<UIIngame>();
        uiIngamePage.StartCountdown(COUNTDOWN_DURATION_MS);

        // The indicator appears 0.3 s after the countdown starts, so ThePlayer must already be set
        // by then.
        yield return new WaitForSeconds(additionalCountdown);

        var playerIndicator = ThePlayer.uiObjects.GetUIIndicator();
        playerIndicator.gameObject.SetActive(true);
        yield return playerIndicator.WaitForAnimation();
    }


    /// <summary>
    /// Empties the buffer so that only messages from the new match are kept.
    /// </summary>
    void StartListeningChatPlaying()
    {
        chatReceivedPlaying.Clear();
        // A match quit before its end leaves the handler subscribed; it is removed so it is added once.
        Manager<ChatManager>.Instance.OnGameChatMessageReceived -= OnChatMessageReceivedPlaying;
        Manager<ChatManager>.Instance.OnGameChatMessageReceived += OnChatMessageReceivedPlaying;
    }

    void StopListeningChatPlaying()
    {
        // Also empties the buffer, so callers must replay it before this runs, as EndGameCoroutine
        // does.
        chatReceivedPlaying.Clear();
        Manager<ChatManager>.Instance.OnGameChatMessageReceived -= OnChatMessageReceivedPlaying;
    }

    void OnChatMessageReceivedPlaying(ChatManager.ChatMessageInfo messageInfo)
    {
        chatReceivedPlaying.Add(messageInfo);
    }

    /// <summary>
    /// Every non-tutorial start starts the UDP loop, changes state and begins buffering chat, in
    /// that order.
    /// </summary>
    public void StartGame()
    {
        startUdpLoop();
        gameState.ChangeState(GameState.GameStateTypes.Playing);
        StartListeningChatPlaying();
    }

    public void StartGameRush()
    {
        startUdpLoop();
        gameState.ChangeState(GameState.GameStateTypes.PlayingRush);
        StartListeningChatPlaying();
    }

    public void StartGameStandard()
    {
        startUdpLoop();
        gameState.ChangeState(GameState.GameStateTypes.PlayingStandard);
        StartListeningChatPlaying();
    }

    /// <summary>
    /// Starts no UDP loop and buffers no chat.
    /// </summary>
    public void StartGameTutorial()
    {
        gameState.ChangeState(GameState.GameStateTypes.PlayingTutorial);
    }

    /// <summary>
    /// Notifies the optional rating, ads and Adjust services when they exist; a stored rank of 1 is
    /// passed as the win flag. IsStartedPlaying is cleared at once, before the delayed coroutine
    /// runs.
    /// </summary>
    public void EndGame()
    {
        Debug.Log($"<color=green> GAME MANAGER EndGame </color> ");
        if (GolfRateIt.Instance != null && LastMatchResults != null) GolfRateIt.Instance.OnGameFinished(this.LastMatchResults.PlayerRank == 1);
        if (GolfVideoAds.Instance != null) GolfVideoAds.Instance.IncrementNumberOfPlayedMatches();
        if (GolfAdjust.Instance != null) GolfAdjust.Instance.OnMatchPlayed();

        ThePlayer.OnGameEnded();
        GolfAnalytics.Instance.OnGameEnded();

        StartCoroutine(EndGameCoroutine(1f));

        IsStartedPlaying = false;
    }

    /// <summary>
    /// Waits for the delay, fades to black over 0.3 s, switches to Reward behind the black screen,
    /// replays the chat buffer, and then fades back in.
    /// </summary>
    private IEnumerator EndGameCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        UIManager.Instance.Fader.FadeIn(additionalCountdown, Color.black);
        yield return new WaitForSeconds(additionalCountdown);

        ThePlayer.OnReachEndingHole();
        gameState.ChangeState(GameState.GameStateTypes.Reward);

        UIRewardPage rewardPage = UIManager.Instance.Get<UIRewardPage>();
        // Replays messages in the order they arrived.
        for (int i = 0; i < chatReceivedPlaying.Count; i++)
        {
            rewardPage.OnChatMessageReceivedPlaying(chatReceivedPlaying[i]);
        }
        StopListeningChatPlaying();
        
        UIManager.Instance.Fader.FadeOut(additionalCountdown, Color.black);
        yield return new WaitForSeconds(additionalCountdown);
    }

    public void QuitGame(bool withFade = false, bool evaluateInterstitial = false)
    {
        // The quit message is sent before any of the coroutine's teardown runs.
        OnQuitGame.Send();
        StartCoroutine(QuitGameCoroutine(withFade, evaluateInterstitial));
    }

    /// <summary>
    /// Polled by QuitGameCoroutine and set to true by the ad callback.
    /// </summary>
    private bool interstitialVideoCompleted = false;
    private void OnInterstitialVideoCallback(VideoPlayResult result)
    {
        GolfVideoAds.Instance.OnInterstitialVideoShown(result);
        interstitialVideoCompleted = true;

        // A video that never started still ends the wait but is not reported as watched.
        if(GolfAdjust.Instance != null && result != VideoPlayResult.DidNotStart) {
            GolfAdjust.Instance.OnInterstitialWatched();
        }
    }

    /// <summary>
    /// Quit game
    /// </summary>
    public void QuitGameForRematch()
    {
        // Unlike QuitGame, this runs at once with no fade, audio or input handling, and it ends in
        // the Menu state.
        OnQuitGame.Send();

        matchTime.Pause();
        stopUdpLoop();

        StageManager.Instance.Unload();
        ClearStage();

        gameState.ChangeState(GameState.GameStateTypes.Menu);
    }

    /// <summary>
    /// Quit game
    /// </summary>
    public void QuitGameForLoginElsewhere()
    {
        // Same teardown as the rematch path, but the state is left as it is.
        OnQuitGame.Send();

        matchTime.Pause();
        stopUdpLoop();

        StageManager.Instance.Unload();
        ClearStage();
    }

    /// <summary>
    /// Quit game
    /// </summary>
    public void QuitGameForTutorial()
    {
        // Sends no quit message and does not touch the clock or the UDP loop; StartGameTutorial
        // starts no UDP loop.
        StageManager.Instance.Unload();
        ClearStage();

        gameState.ChangeState(GameState.GameStateTypes.Menu);
    }

    /// <summary>
    /// Quit game coroutine
    /// </summary>
    private IEnumerator QuitGameCoroutine(bool withFade = false, bool evaluateInterstitial = false)
    {
        // Hole loading stops first so that nothing new loads while the stage is being unloaded.
        StageManager.Instance.StopLoadingNextHole();

        //stop player
        ThePlayer.OnQuit();
        // Input stays off during teardown and is turned back on at the end of this coroutine.
        UIManager.InputsEnabled = false;
        InputProvider.Instance.enabled = false;

        //stop ambient audio
        if (!GameAudioManager.Instance.IsPlayingMusic("music_offgame"))
            GameAudioManager.Instance.FadeOutMusic(0.45f);

        string ambientClipName = WorldAmbientRandomSoundsManager.Instance.LastPlayedClip();
        GameAudioManager.Instance.StopSound(ambientClipName);

        matchTime.Pause();
        stopUdpLoop();

        bool interstitialShown = false;
        // An interstitial plays only when it is asked for and the ads service agrees; the screen
        // goes black at once, and the coroutine waits frame by frame for the callback to set the
        // flag.
        if (evaluateInterstitial && GolfVideoAds.Instance != null && GolfVideoAds.Instance.ShouldShowInterstitial) {
            interstitialVideoCompleted = false;

            GolfVideoAds.Instance.ShowInterstitialVideo(OnInterstitialVideoCallback);
            UIManager.Instance.Fader.FadeIn(0f, Color.black);

            while(interstitialVideoCompleted == false) {
                yield return null;
            }
            interstitialShown = true;
        }
        else {
            // Otherwise waits 0.31 s, just longer than the end-of-match fade.
            yield return new WaitForSeconds(additionalCountdown + 0.01f);
        }

        // With fade, the screen goes black over 0.3 s; without it, the shared background is shown
        // with its animation skipped, to cover the unload.
        if(withFade)
            UIManager.Instance.Fader.FadeIn(additionalCountdown, Color.black);
        else {
            UIManager.Instance.Get<UISharedBackground>().SkipAnimation = true;
            UIManager.Instance.Show<UISharedBackground>();
        }

        StageManager.Instance.Unload();
        ClearStage();

        // Waits one physics step and the end of the frame so that Unity can carry out the Destroy
        // calls from ClearStage before the Menu state starts.
        yield return new WaitForFixedUpdate();
        yield return new WaitForEndOfFrame();

        gameState.ChangeState(GameState.GameStateTypes.Menu);

        // After an ad, the black screen that was set instantly is removed instantly.
        if(interstitialShown)
            UIManager.Instance.Fader.FadeOut(0f);

        if(withFade)
            UIManager.Instance.Fader.FadeOut(0.35f, Color.black);

        UIManager.InputsEnabled = true;
        InputProvider.Instance.enabled = true;
    }

    /// <summary>
    /// Only stops the UDP loop and returns to Menu; the stage, the opponents and the clock are left
    /// as they are.
    /// </summary>
    public void AbortGame()
    {
        stopUdpLoop();

        gameState.ChangeState(GameState.GameStateTypes.Menu);
    }

    public void ResetAll()
    {
        // Unloads and clears the stage, then stops polling and enters Menu; Start relies on this.
        StageManager.Instance.Unload();
        ClearStage();
        stopUdpLoop();

        gameState.ChangeState(GameState.GameStateTypes.Menu);
    }

    public void SetPlayerEnabled(bool enabled)
    {
        ThePlayer.gameObject.SetActive(enabled);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void DisableAllBotAi()
    {
        // Covers opponents only; ThePlayer is not included.
        foreach (GolfPlayer p in otherPlayers)
        {
            p.DisableBotAI();
        }
    }

    public void ClearStage()
    {
        EffectsManager.Instance.ClearEffects();
        ClearPlayers();
    }

    /// <summary>
    /// Destroys only entries whose IsOpponent() is true, but empties the whole list either way.
    /// </summary>
    public void ClearPlayers()
    {
        for (int i = 0; i < otherPlayers.Count; i++)
        {
            if (otherPlayers[i].IsOpponent())
                Destroy(otherPlayers[i].gameObject);
        }

        otherPlayers.Clear();
    }

    public void AddPlayer(uint id, int spawnPos, string nickname, string longUserId)
    {
        // Each opponent is parented to this manager and named as nickname plus id, for example
        // "nick(7)". Adding it to otherPlayers makes udpLoop poll it.
        GolfPlayer playerEntity = Instantiate(Instance.GolfPlayerPrefab, Vector3.zero, Quaternion.identity).GetComponent<GolfPlayer>();
        playerEntity.transform.parent = transform;
        playerEntity.name = nickname + "(" + id + ")";
        playerEntity.InitializeOpponentData(id, nickname, true, longUserId);
        playerEntity.SetStartPosition(spawnPos);

        otherPlayers.Add(playerEntity);
    }

    internal void GoToNextHole()
    {
        // Calls the opponent visualization step before the next hole is loaded.
        Instance.VisualizeOpponentAtPlayerCurrentHole();

        StageManager.Instance.LoadNextHole();
    }

    public void MovePlayersToStartPositionInCurrentHole()
    {
        // The local player always returns to the spawn point; opponents do so only in standard
        // play or on the first hole, when HoleCounter is 0.
        ThePlayer.MoveToSpawnPoint();

        if (Instance.SelectedGameplayType == GameplayTypes.standard || Instance.ThePlayer.HoleCounter == 0)
        {
            for (int i = 0; i < otherPlayers.Count; i++)
            {
                otherPlayers[i].MoveToSpawnPoint();
            }
        }

        // The camera fly-in plays at every standard hole but only at the first rush hole.
        bool rushFirstHole = Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush && Instance.ThePlayer.HoleCounter == 0;

        if (Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard || rushFirstHole)
        {
            StartCoroutine(StartCameraAnimation());
        }

        // The first hole's countdown was started at match start, so only later standard holes
        // restart it here.
        if (Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard && Instance.ThePlayer.HoleCounter > 0)
        {
            uiIngamePage.StartCountdown(COUNTDOWN_DURATION_MS);
        }
    }

    /// <summary>
    /// Handles only the first opponent with this id and returns at once, so removing it from the
    /// list inside the loop is fine; an unknown id does nothing. Records the leaver, destroys the
    /// object, updates ranks and refreshes whichever ingame or reward UI is active.
    /// </summary>
    public void DestroyPlayer(uint id)
    {
        for (int i = 0; i < otherPlayers.Count; i++)
        {
            GolfPlayer player = otherPlayers[i];
            if (player.ID == id)
            {
                otherPlayers.Remove(player);

                UpdatePlayerQuitStatus(id, player.PlayerDisplayName);

                Destroy(player.gameObject);
                rankManager.RemovePlayer(player);
                rankManager.UpdateUsersRank();

                if (uiIngamePage.gameObject.activeSelf)
                    uiIngamePage.OnPlayerQuit(player);

                if (UIManager.Instance.IsActiveInScene<UIRewardPage>())
                    UIManager.Instance.Get<UIRewardPage>().UpdateRushRank();

                return;
            }
        }
    }

    public void VisualizeOpponentAtPlayerCurrentHole()
    {

    }

    public void QuitMatch()
    {
        // QuitMatch and LeaveMatch do the same thing: they send the leave-queue message, clear the
        // stage and reset the flag.
        OnLeaveGameQueue.Send();
        ClearStage();
        IsStartedPlaying = false;
    }

    public void LeaveMatch()
    {
        OnLeaveGameQueue.Send();
        ClearStage();
        IsStartedPlaying = false;
    }

    public void LeaveMatchDelayed()
    {
        // Clears the stage without sending the leave-queue message.
        ClearStage();
        IsStartedPlaying = false;
    }

    /// <summary>
    /// Returns milliseconds, or 0 before the first match.
    /// </summary>
    public float GetMatchTime()
    {
        if (matchTime != null)
            return matchTime.MatchTimeMS;
        else
            return 0;
    }

    /// <summary>
    /// Checks the local player first, then the opponents, and returns null when no player has this
    /// id.
    /// </summary>
    public GolfPlayer GetPlayerById(uint id)
    {
        if (id == ThePlayer.ID)
        {
            return ThePlayer;
        }
        else
        {
            for (int i = 0; i < otherPlayers.Count; i++)
            {
                GolfPlayer player = otherPlayers[i];
                if (player.ID == id)
                {
                    return player;
                }
            }
        }
        return null;
    }

    public List<GolfPlayer> GetPlayers()
    {
        // Returns the live list itself, so a caller that changes it changes the manager's list.
        return otherPlayers;
    }

    /// <summary>
    /// Builds a new result object each time. The tier comes from CurrentSelectedTierId, and the
    /// rank list is mapped from server data.
    /// </summary>
    internal void UpdateLastMatchResults(List<rank_data> rank, int box, List<user_info_update> progression)
    {
        LastMatchResults = new MatchResultsData();

        LastMatchResults.BoxEarned = box;
        LastMatchResults.GamePlayType = SelectedGameplayType;
        LastMatchResults.TierCfg = ConfigurationManager.Instance.TiersConfigs.TiersConfigByID[CurrentSelectedTierId];

        //rank related information
        int value = 1;
        LastMatchResults.Ranks = GetRankPlayerList(rank, out value);
        LastMatchResults.PlayerRank = value;

        //winnings info
        if ((LastMatchResults.PlayerRank - 1) < LastMatchResults.TierCfg.Prizes.Length && !FriendsManager.Instance.Challenges.HasRoom)
        {
            LastMatchResults.Winnings = LastMatchResults.TierCfg.Prizes[LastMatchResults.PlayerRank - 1];
        }
        else
        {
            LastMatchResults.Winnings = 0;
        }

        //update xp and level
        for (int i = 0; i < progression.Count; i++)
        {
            if (progression[i].type == user_info_update.type_enum.xp)
            {
                LastMatchResults.XpEarned = progression[i].delta_amount;
            }
            else if (progression[i].type == user_info_update.type_enum.level)
            {
                LastMatchResults.IsLevellingUp = true;
                LastMatchResults.NewLevel = progression[i].final_amount;
                LastMatchResults.PrevLevel = LastMatchResults.NewLevel - progression[i].delta_amount;
            }
        }

        //update player number of wins
        if (value <= 3 && value >= 1)
        {
            LastMatchResults.WonGame = true;
            PlayerData.Instance.AddMatchWonForTier(LastMatchResults.TierCfg);

            if(value == 1)
                GameAudioManager.Instance.PlaySound("jingle1", false);
            else
                GameAudioManager.Instance.PlaySound("jingle2", false);

        }
        else
        {
            GameAudioManager.Instance.PlaySound("jingle3", false);
        }
    }

    internal void UpdateLastMatchResultsForRush(List<rank_data> rank)
    {
        // Refreshes only the rank list and player rank of existing results; winnings and xp stay
        // unchanged.
        if (LastMatchResults == null)
            return;

        int value = 1;
        LastMatchResults.Ranks = GetRankPlayerList(rank, out value);
        LastMatchResults.PlayerRank = value;

        if (UIManager.Instance.IsActiveInScene<UIRewardPage>())
            UIManager.Instance.Get<UIRewardPage>().UpdateRushRank();
    }

    internal void UpdatePlayerQuitStatus(uint playerId, string name)
    {
        // The leaver is recorded even if it has no rank entry; only the first matching entry is
        // removed.
        PlayerThatHaveLeft.Add(new PlayerLeftInfo(playerId, name));

        if (LastMatchResults != null)
        {
            for (int i = 0; i < LastMatchResults.Ranks.Count; i++)
            {
                if (LastMatchResults.Ranks[i].Player.ID == playerId)
                {
                    LastMatchResults.Ranks.RemoveAt(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Each server entry is matched by id to the local player or an opponent, and entries with no
    /// match are dropped. playerRank keeps the server position and stays 1 when the local id is
    /// missing. Standard sorts by lowest score, then shortest time; rush sorts by highest score,
    /// then shortest time; any other type keeps server order.
    /// </summary>
    internal List<PlayerInRankData> GetRankPlayerList(List<rank_data> rank, out int playerRank)
    {
        List<PlayerInRankData> ranks = new List<PlayerInRankData>();

        playerRank = 1;
        for (int i = 0; i < rank.Count; i++)
        {
            if (ThePlayer.ID == rank[i].match_id)
            {
                playerRank = rank[i].position;

                PlayerInRankData playerInRank = new PlayerInRankData();
                playerInRank.Player = ThePlayer;
                playerInRank.rank = playerRank = rank[i].position;
                playerInRank.score = rank[i].points;
                playerInRank.time = rank[i].time;

                ranks.Add(playerInRank);
                continue;
            }
            else
            {
                for (int j = 0; j < otherPlayers.Count; j++)
                {
                    if (otherPlayers[j].ID == rank[i].match_id)
                    {
                        PlayerInRankData playerInRank = new PlayerInRankData();
                        playerInRank.Player = otherPlayers[j];
                        playerInRank.rank = rank[i].position;
                        playerInRank.score = rank[i].points;
                        playerInRank.time = rank[i].time;

                        ranks.Add(playerInRank);
                    }
                }
            }
        }

        if (SelectedGameplayType == GameplayTypes.standard)
        {
            ranks = ranks.OrderBy(x => x.score).ThenBy(x => x.time).ToList();
        }
        else if (SelectedGameplayType == GameplayTypes.rush)
        {
            ranks = ranks.OrderByDescending(x => x.score).ThenBy(x => x.time).ToList();
        }

        return ranks;
    }

    public void InitializeRankManager()
    {
        // Each call replaces the previous rank manager with a new one.
        rankManager = new IngameRankManager();
        rankManager.Initialize();
    }

    /// <summary>
    /// Creates a temporary camera target, kept across scene loads, 2 units from the hole toward the
    /// current target and 3 units up, facing the hole horizontally. After 0.5 s it eases the target
    /// back over about one second, then restores the previous target and rotator and destroys the
    /// handle.
    /// </summary>
    IEnumerator StartCameraAnimation()
    {
        GameObject cameraHandle = new GameObject("Camera Handle");
        GameObject.DontDestroyOnLoad(cameraHandle);

        Transform PrevTarget = Manager<CameraManager>.Instance.GameCamera.CameraPosition.Target;
        Hole hole = ThePlayer.CurrentHole;
        Vector3 holePosition = hole.GetHolePos();
        Vector3 startPosition = PrevTarget.position;
        Vector3 dir = (startPosition - holePosition).normalized;

        Vector3 oldHolePos = holePosition;
        holePosition += (dir * 2.0f);
        holePosition.y += 3.0f;

        cameraHandle.transform.position = holePosition;
        Quaternion EndRotation = Manager<CameraManager>.Instance.GameCamera.CameraRotator.transform.localRotation;

        Vector3 newTargetLook = (-dir) * 10.0f;
        newTargetLook.y = 0;
        // The rotator is off while the rotation is set by hand here, and it is turned back on at
        // the end.
        Manager<CameraManager>.Instance.GameCamera.CameraRotator.enabled = false;
        Quaternion StartRotation = Quaternion.LookRotation(newTargetLook.normalized);

        Manager<CameraManager>.Instance.GameCamera.CameraPosition.Target = cameraHandle.transform;
        Manager<CameraManager>.Instance.GameCamera.CameraRotator.transform.localRotation = StartRotation;

        yield return new WaitForSeconds(0.5f);
        float t = 0;
        while (t < 1.0f)
        {
            Vector3 currentPos = cameraHandle.transform.position;
            // Passes t, the raised point, the distance to the original target and a duration of 1,
            // so each axis starts at the raised point when t is 0.
            float x = DALTETEC.Math.DALTETECEasing.EaseInQuad(t, holePosition.x, (startPosition.x - holePosition.x), 1.0f);
            float y = DALTETEC.Math.DALTETECEasing.EaseInQuad(t, holePosition.y, (startPosition.y - holePosition.y), 1.0f);
            float z = DALTETEC.Math.DALTETECEasing.EaseInQuad(t, holePosition.z, (startPosition.z - holePosition.z), 1.0f);

            cameraHandle.transform.position = new Vector3(x, y, z);
            Manager<CameraManager>.Instance.GameCamera.CameraRotator.transform.localRotation = Quaternion.Slerp(StartRotation, EndRotation, t);
            t += Time.deltaTime;
            yield return null;
        }

        // The loop stops once t reaches 1, so the camera snaps from the last eased frame to the
        // real target.
        Manager<CameraManager>.Instance.GameCamera.CameraPosition.Target = PrevTarget;
        Manager<CameraManager>.Instance.GameCamera.CameraRotator.enabled = true;
        GameObject.Destroy(cameraHandle);
    }

    //UDP
    private void startUdpLoop()
    {
        // CancelInvoke cancels every Invoke on this component, so at most one polling loop runs;
        // the new loop starts at once.
        CancelInvoke();
        InvokeRepeating("udpLoop", 0f, udpFrequence);
    }

    void udpLoop()
    {
        // Passes each opponent's ID and the current Time.time to OnMove.EvaluatePacket.
        otherPlayers.ForEach(p => OnMove.EvaluatePacket(p.ID, Time.time));
    }

    void stopUdpLoop()
    {
        Debug.Log("stopUdpLoop");
        // Cancels every pending Invoke on this component, not just udpLoop.
        CancelInvoke();
    }
    //UDP

    public void UpdateUiForMcPromo()
    {

    }

    /// <summary>
    /// Negative input is clamped to 0, and each localized template has its "$" replaced by the
    /// number. 3725 s gives 1 h and 02 min with no seconds; 125 s gives 02 min and 05 s using the
    /// single-minute template; 45 s gives only 45 s.
    /// </summary>
    public static string SecondsToTimeString(float time)
    {
        time = Mathf.Max(time, 0);
        int seconds = Mathf.FloorToInt(time) % 60;
        int minutes = Mathf.FloorToInt(time / 60);
        // minutes is an int, so this is integer division: 62 minutes gives 1 hour.
        int hours = Mathf.FloorToInt(minutes / 60);

        minutes = minutes % 60;

        string currentTime = string.Empty;
        string subTime = string.Empty;

        if (hours > 0)
        {
            subTime = LocalizationManager.Instance.GetLocaleString("time_hour_text");
            subTime = subTime.Replace("$", hours.ToString());
            currentTime = currentTime + subTime + " ";

            if (minutes > 0)
            {
                subTime = LocalizationManager.Instance.GetLocaleString("time_minute_text");
                subTime = subTime.Replace("$", minutes > 9 ? minutes.ToString() : "0" + minutes.ToString());
                currentTime += subTime + " ";
            }
        }
        else
        {
            if (minutes > 0)
            {
                subTime = LocalizationManager.Instance.GetLocaleString("time_minute_single_text");
                subTime = subTime.Replace("$", minutes > 9 ? minutes.ToString() : "0" + minutes.ToString());
                currentTime += subTime + " ";
            }
            subTime = LocalizationManager.Instance.GetLocaleString("time_second_text");
            subTime = subTime.Replace("$", seconds > 9 ? seconds.ToString() : "0" + seconds.ToString());
            currentTime += subTime;
        }
        return currentTime;
    }

    /// <summary>
    /// Uses the Days, Hours, Minutes and Seconds components, split into weeks and leftover days.
    /// Once a larger unit is shown, days and hours are shown even when zero; minutes appear only
    /// below a week, and seconds only below a day. For example, 9 d 3 h 20 min gives 1 week, 2 days
    /// and 3 hours.
    /// </summary>
    public string GetTimeString(TimeSpan timeSpan, bool withSeconds = true)
    {
        int days = timeSpan.Days;
        int weeks = days / 7;
        int hours = timeSpan.Hours;
        int minutes = timeSpan.Minutes;
        int seconds = timeSpan.Seconds;
        string currentTime = string.Empty;
        string subTime = string.Empty;

        //weeks
        if (weeks > 0) {
            subTime = LocalizationManager.Instance.GetLocaleString("time_week_text");
            subTime = subTime.Replace("$", weeks.ToString());
            currentTime = currentTime + subTime + " ";
            // Leaves the days beyond full weeks: 9 days gives 1 week and 2 days.
            days -= weeks * 7;
        }

        //days
        if (days > 0 || weeks > 0) {
            subTime = LocalizationManager.Instance.GetLocaleString("time_day_text");
            subTime = subTime.Replace("$", days.ToString());
            currentTime = currentTime + subTime + " ";
        }

        //hours
        if (hours > 0 || days > 0 || weeks > 0)
        {
            subTime = LocalizationManager.Instance.GetLocaleString("time_hour_text");
            subTime = subTime.Replace("$", hours.ToString());
            currentTime = currentTime + subTime + " ";
        }

        //minutes
        if (weeks == 0)
        {
            // Checks hours and minutes only, so 1 d 0 h 0 min shows no minutes.
            if (hours > 0 || minutes > 0)
            {
                subTime = LocalizationManager.Instance.GetLocaleString("time_minute_text");
                subTime = subTime.Replace("$", minutes > 9 ? minutes.ToString() : "0" + minutes.ToString());

                currentTime += subTime + " ";
            }
        }

        //seconds
        if (weeks == 0 && days == 0)
        {
            subTime = LocalizationManager.Instance.GetLocaleString("time_second_text");
            subTime = subTime.Replace("$", seconds > 9 ? seconds.ToString() : "0" + seconds.ToString());
            currentTime += subTime;
        }

        return currentTime;
    }
}
