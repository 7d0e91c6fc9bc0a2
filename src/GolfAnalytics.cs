/*
 * Collects gameplay, shop, social, consent and tutorial activity from UI and game callbacks and
 * turns it into named events posted through GolfGoliath.Instance.PostEvent. Most events are built
 * in steps: a per-topic data object (chest, match, shop visit, customization, matchmaking,
 * tutorial, free items) is filled by entry and progress callbacks, then an exit or end callback
 * hands it to ParametersBuilder, posts it and usually clears it. Session start goes through
 * TrySessionBegin, called on app resume, when GolfGoliath reports ready and when session state
 * arrives. It proceeds only once player data is ready and, if waitForGoliath is set, once
 * GolfGoliath is ready. A change of user id re-initializes GolfGoliath and restarts the session.
 */
using golf;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GolfAnalyticsUtils;
using GolfAnalyticsUtils.EventsData;

/// <summary>
/// Singleton reached through Manager&lt;GolfAnalytics&gt;.Get(); Awake keeps its object, or that
/// object's parent, alive across scene loads.
/// </summary>
public class GolfAnalytics : Manager<GolfAnalytics>
{
    // PUBLIC

    public const string k_goliath_enable = "gie";

    public static GolfAnalytics Instance
    {
        get
        {
            return Manager<GolfAnalytics>.Get();
        }
    }

    /// <summary>
    /// Snapshot of GolfVideoAds progress taken in OnVideoAdsProgressiveAction and read later by
    /// OnVideoAdsWatched.
    /// </summary>
    public int ProgressiveVideoAdsStep { get; private set; }

    // PRIVATE

    private bool goliathInstanceIsReady = false;
    /// <summary>
    /// Facebook login state kept while GolfGoliath is not initialized; TrySessionBegin sends it
    /// once mustSendClientInit is set.
    /// </summary>
    private bool isFbUser = false;
    private bool isInitialized = false;
    private bool mustSendClientInit = false;
    /// <summary>
    /// True from OnSessionBeginLocal until OnSessionEnd, so one session cannot be begun twice.
    /// </summary>
    private bool sessionGuard = false;
    /// <summary>
    /// Set in Awake when a GolfGoliath component is present and enabled, or by OnConfigDataParsed;
    /// while set, sessions wait for goliathInstanceIsReady.
    /// </summary>
    private bool waitForGoliath = false;
    /// <summary>
    /// Set by OnUdpConnectionStarted and sent with each client_match event.
    /// </summary>
    private bool isConnectedWithUdp = false;

    /// <summary>
    /// Recorded at the end of WaitForPlayerData; until then it is empty, so UserIdHasChanged is
    /// true whenever UserId is not empty.
    /// </summary>
    private string initializationUserId = string.Empty;

    private ChestOpeningData          chestOpening   = new ChestOpeningData();
    private CustomizationData         customization  = new CustomizationData();
    private MatchData                 match          = new MatchData();
    private MatchMakingData           matchmaking    = new MatchMakingData();
    private PrivacyPolicyData         privacyPolicy  = new PrivacyPolicyData();
    private ShopVisitData             shopVisit      = new ShopVisitData();
    private TutorialData              tutorialData   = new TutorialData();
    private UpgradableItemsData       upgradableItems= new UpgradableItemsData();
    private FreeItemsData             freeItems      = new FreeItemsData();

    // PRIVATE ACCESS

    private string UserId
    {
        get
        {
            // Empty while player data is not ready, so the user-id comparison has a value before
            // loading finishes.
            return PlayerData.Instance.DataAreReady ? PlayerData.Instance.Id : string.Empty;
        }
    }

    private bool UserIdHasChanged
    {
        get
        {
            return !initializationUserId.Equals(UserId);
        }
    }

    private string CurrentPage { get { return UIStateDetector.Instance.CurrentPage; } }
    /// <summary>
    /// OriginPage is the page shown before the current one, used as the place an event came from.
    /// </summary>
    private string OriginPage { get { return UIStateDetector.Instance.PreviousPage; } }

    private static bool IsInterruptingGameplayTutorial
    {
        get
        {
            // True only in one of the four playing states, while the tutorial is in
            // MatchWithBotFirstGameplay and that state is not yet done. Disconnect and abort
            // handlers use it to decide whether to close the tutorial step.
            bool isInPlayingState = GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingTutorial
                || GameManager.Instance.CurrentGameState == GameState.GameStateTypes.Playing
                || GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush
                || GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard;

            bool isMatchWithBotFirstGameState = TutorialManager.Instance.IsInState(typeof(MatchWithBotFirstGameplay));

            bool hasFinishedMatchWithBotFirstGameState = TutorialManager.Instance.GetStateDone(typeof(MatchWithBotFirstGameplay));

            return isInPlayingState && isMatchWithBotFirstGameState && !hasFinishedMatchWithBotFirstGameState;
        }
    }

    void Awake()
    {
        // Don't destroy on load but not using directly Instance so this can be used in non-persistent scenes
        base.Awake();
        // DontDestroyOnLoad only keeps root objects, so when this sits under a parent, the parent
        // is kept instead.
        if (transform.parent != null)
            DontDestroyOnLoad(transform.parent.gameObject);
        else
            DontDestroyOnLoad(gameObject);

        sessionGuard = false;
        // A missing key reads as 1, so waiting for GolfGoliath is on by default.
        bool goliathEnabled = PlayerPrefs.GetInt(k_goliath_enable, 1) == 1;
        if (gameObject.GetComponent<GolfGoliath>() != null && goliathEnabled)
        {
            waitForGoliath = true;
        }
    }

    void Start()
    {
        ConfigurationManager.Instance.ConfigurationFileProcessed += OnConfigDataParsed;
        // The free-items data object gets reward-ready notifications directly, without going
        // through this class.
        FreeCoinsDataHandler.Instance.OnRewardReadyListeners += freeItems.OnRewardReady;
    }

    void OnApplicationPause(bool paused)
    {
        // Only resuming starts a session here; pausing does not end one.
        if (!paused)
        {
            TrySessionBegin();
        }
    }

    void TrySessionBegin()
    {
        // Returns without effect; a later OnGoliathInstanceIsReady call retries.
        if (waitForGoliath && !goliathInstanceIsReady)
        {
            // Don't start on-session before initializing GolfGoliath
            return;
        }

        // Nothing happens until player data is ready; each later trigger tries again.
        if (PlayerData.Instance.DataAreReady)
        {
            bool mustInitialize = !isInitialized;
            // When a different user logs in during a running session, that session is ended first
            // so the guard is clear for the new one. Trace: guard true, initializationUserId "A",
            // UserId now "B" → OnSessionEnd, Initialize, then OnSessionBeginLocal, whose coroutine
            // later records "B".
            if (!mustInitialize && UserIdHasChanged && sessionGuard)
            {
                OnSessionEnd();
            }

            if (mustInitialize || UserIdHasChanged)
            {
                if (GolfGoliath.Instance != null)
                {
                    GolfGoliath.Instance.Initialize();
                    // Delivers the Facebook login state that OnFacebookLogin stored while
                    // GolfGoliath was not yet initialized.
                    if (mustSendClientInit)
                    {
                        mustSendClientInit = false;
                        GolfGoliath.Instance.SendClientInit(isFbUser);
                    }
                }
                // Set even when GolfGoliath.Instance is null, so a later call re-initializes only
                // on a user change.
                isInitialized = true;
            }

            if (!sessionGuard)
            {
                OnSessionBeginLocal();
            }
        }
    }

    /// <summary>
    /// External signal that GolfGoliath is ready; it lifts the wait in TrySessionBegin and retries
    /// the session start.
    /// </summary>
    public void OnGoliathInstanceIsReady()
    {
        goliathInstanceIsReady = true;
        TrySessionBegin();
    }

    void OnConfigDataParsed()
    {
        // Once configuration is parsed, sessions always wait for GolfGoliath; an existing instance
        // counts as ready at once.
        waitForGoliath = true;
        if (GolfGoliath.Instance != null)
        {
            goliathInstanceIsReady = true;
        }

        // Stores 1 so that the next Awake also waits for GolfGoliath.
        PlayerPrefs.SetInt(k_goliath_enable, 1);
        PlayerPrefs.Save();
    }

    public void OnSessionStateReceived()
    {
        TrySessionBegin();
    }

    private void OnSessionBeginLocal()
    {
        if (sessionGuard)
        {
            return;
        }
        sessionGuard = true;

        // The guard is set before the coroutine runs, so calls made while it is still waiting do
        // not start a second one.
        StartCoroutine(WaitForPlayerData());
    }

    private IEnumerator WaitForPlayerData()
    {
        if(ConfigurationManager.Instance == null)
        {
            Debug.LogError("### GolfAnalytics: configuration manager is null");
        }
        // Polls once per frame until player data, configuration, Facebook and session state are
        // all present and ready. A null configuration manager is logged above but still waited on.
        while (null == PlayerData.Instance || !PlayerData.Instance.DataAreReady
            || null == ConfigurationManager.Instance || !ConfigurationManager.Instance.DataReady
            || null == GolfFacebook.Instance || !GolfFacebook.Instance.IsInitialized
            || null == GameManager.Instance || !GameManager.Instance.SessionStateArrived)
        {
            yield return new WaitForEndOfFrame();
        }
        // Two more frames pass after everything is ready before the user id is recorded.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        initializationUserId = UserId;
    }

    void OnSessionEnd()
    {
        // Clearing the guard lets the next TrySessionBegin start a new session.
        if (!sessionGuard)
        {
            return;
        }
        sessionGuard = false;
    }

    public void OnOpenChestPageEnter()
    {
        // Upgrade proposals are reset together with chest data, so each chest page starts empty.
        chestOpening.Clear();
        upgradableItems.Clear();
    }

    public void OnChestOpened(BoxCategory chestCategory, List<BoxItem> chestItems)
    {
        // Only gold, premium and vip chests are tracked; every other category returns before any
        // event is posted.
        bool isGoldenTicket = chestCategory != BoxCategory.gold && chestCategory != BoxCategory.premium && chestCategory != BoxCategory.vip;
        if (isGoldenTicket)
        {
            return;
        }

        // chestOpening is not cleared here, because OnOpenChestPageExit reads its Items to find
        // upgradable clubs.
        chestOpening.OnOpened(OriginPage, chestCategory, chestItems);
        GolfGoliath.Instance.PostEvent("chest", ParametersBuilder.Chest(chestOpening));
    }

    public void OnOpenChestPageExit()
    {
        // Must run before the Clear below, since it reads chestOpening.Items.
        TrackProposedUpgradesInOpenChestPage();
        chestOpening.Clear();
    }

    public void OnFacebookLogin(bool isLoggedIn)
    {
        if (isLoggedIn)
        {
            // A login event is posted only on login; the client-init below is sent for both
            // results.
            GolfGoliath.Instance.PostEvent("facebook_login", ParametersBuilder.FacebookLogin(OriginPage));
        }

        // Sends client-init now if GolfGoliath is initialized; otherwise stores the state for
        // TrySessionBegin to send.
        if (GolfGoliath.Instance.IsInitialized)
        {
            mustSendClientInit = false;
            GolfGoliath.Instance.SendClientInit(isLoggedIn);
        }
        else
        {
            isFbUser = isLoggedIn;
            mustSendClientInit = true;
        }
    }

    public void OnFriendsListReceived(int numFriends)
    {
        GolfGoliath.Instance.PostEvent("facebook_details", ParametersBuilder.FacebookDetails(numFriends));
    }

    public void OnFacebookInviteSent(int numInvitedFriends)
    {
        GolfGoliath.Instance.PostEvent("invite_sent", ParametersBuilder.FacebookInviteSent(numInvitedFriends, CurrentPage));
    }

    public void OnFreeItemsPopupEnter()
    {
        freeItems.OnEnter(OriginPage);
    }

    public void OnFreeItemsPopupExit()
    {
        // Progressive states are read from the popup before posting; clearing afterwards makes the
        // next popup start fresh.
        freeItems.SetProgressivesStates(UIManager.Instance.Get<UIFreeCoinsPopup>().GetAllProgressives());
        GolfGoliath.Instance.PostEvent("free_items", ParametersBuilder.FreeItems(freeItems));
        freeItems.Clear();
    }

    public void OnFreeCoinsCollected(int coinsAmount)
    {
        freeItems.OnFreeCoinsCollected(coinsAmount);
    }

    public void OnFreeChestCollected()
    {
        freeItems.OnFreeChestCollected();
    }

    public void OnGdprPrivacyPolicyLink()
    {
        // Each consent handler records one action, posts it as privacy_policy_consent and clears,
        // so each event carries a single action.
        privacyPolicy.OnPrivacyPolicyLink();
        GolfGoliath.Instance.PostEvent("privacy_policy_consent", ParametersBuilder.PrivacyPolicyConsent(privacyPolicy));
        privacyPolicy.Clear();
    }

    public void OnGdprPrivacyPolicyPopupSeen()
    {
        privacyPolicy.OnPrivacyPolicySeen();
        GolfGoliath.Instance.PostEvent("privacy_policy_consent", ParametersBuilder.PrivacyPolicyConsent(privacyPolicy));
        privacyPolicy.Clear();
    }

    public void OnGdprPrivacyPolicyAdPermission(bool adConsentIsGiven)
    {
        privacyPolicy.OnPrivacyPolicyAdPermission(adConsentIsGiven);
        GolfGoliath.Instance.PostEvent("privacy_policy_consent", ParametersBuilder.PrivacyPolicyConsent(privacyPolicy));
        privacyPolicy.Clear();
    }

    public void OnGdprOptionsTargetedAdsAllowed()
    {
        privacyPolicy.OnGdprOptionsTargetedAdsAllowed();
        GolfGoliath.Instance.PostEvent("privacy_policy_consent", ParametersBuilder.PrivacyPolicyConsent(privacyPolicy));
        privacyPolicy.Clear();
    }

    public void OnUserSawTargetedAdsPopup(bool isRevokingConsent)
    {
        privacyPolicy.OnUserSawTargetedAdsPopup(isRevokingConsent);
        GolfGoliath.Instance.PostEvent("privacy_policy_consent", ParametersBuilder.PrivacyPolicyConsent(privacyPolicy));
        privacyPolicy.Clear();
    }

    public void OnAdConsentPopupChoice(bool isRevokingConsent, bool adConsentIsGiven)
    {
        privacyPolicy.OnAdConsentPopupChoice(isRevokingConsent, adConsentIsGiven);
        GolfGoliath.Instance.PostEvent("privacy_policy_consent", ParametersBuilder.PrivacyPolicyConsent(privacyPolicy));
        privacyPolicy.Clear();
    }

    public void OnInAppPurchaseEventId(ulong eventId)
    {
        // Stored in the shop visit and sent with the next shop_visit event.
        shopVisit.OnInAppPurchaseEventId(eventId);
    }

    public void OnVirtualPurchase(purchase_product_result data)
    {
        var containsClubsBag = false;

        // Stops at the first non-null product update whose id maps to a clubs bag.
        for (int i = 0; i < data.product_updates.Count; i++)
        {
            user_info_update product = data.product_updates[i];
            if (product != null
                && ProductIdsMapper.ProductIsBag(product.product_id))
            {
                containsClubsBag = true;
                break;
            }
        }

        // Every virtual purchase id is recorded, whether or not a bag was bought.
        shopVisit.OnVirtualPurchaseEventId(data.virtual_purchase_event_id);

        if (containsClubsBag)
        {
            // A bag purchase closes the shop visit at once: the event is posted with the duration
            // so far and the data is cleared.
            TriggerShopVisitEvent();
        }
    }

    public void OnVideoAdsProgressiveAction()
    {
        ProgressiveVideoAdsStep = GolfVideoAds.Instance.ProgressiveVideoAdsProgress;
    }

    public void OnVideoAdsSuggestionClosed(string adPlacement)
    {
        TrackVideoAds(adPlacement, "skip", "none");
    }

    public void OnVideoAdsSuggestionUserPurchase(string adPlacement)
    {
    }

    public void OnVideoAdsWatched(string adPlacement, string result)
    {
        // Matches the placement against the name of the progressive placement enum value.
        if (adPlacement.Equals(golf.video_ads_response.placement_id.progressive.ToString()))
        {
            // Reports the step before the stored one: a stored step of 3 is recorded as 2.
            freeItems.OnProgressiveVideoAdWatched(ProgressiveVideoAdsStep - 1);
        }

        TrackVideoAds(adPlacement, "watch", result);
    }

    private void TrackVideoAds(string adPlacement, string action, string result)
    {
        GolfGoliath.Instance.PostEvent("video_ads", ParametersBuilder.VideoAds(adPlacement, action, result));
    }

    public void OnTutorialFirstGamePlayShot(bool hasScored)
    {
        // Only missed shots are counted; scoring shots change nothing.
        if (!hasScored)
        {
            tutorialData.OnWrongShot();
        }
    }

    public void OnTutorialStateDone()
    {
        // The state type is read at post time; wrong shots, payment and result build up until this
        // post and are cleared after it.
        tutorialData.StateType = TutorialManager.Instance.GetTutorialStateType();
        GolfGoliath.Instance.PostEvent("tutorial", ParametersBuilder.Tutorial(tutorialData));
        tutorialData.Clear();
    }

    public void OnTutorialTimedBagPayToOpen()
    {
        tutorialData.OnPayedToOpen();
    }

    public void OnDisconnetingFromServer()
    {
        // A disconnect closes the tutorial step only while the first bot match is being played.
        if (IsInterruptingGameplayTutorial)
        {
            tutorialData.OnConnectionLost();
            OnTutorialStateDone();
        }
    }

    public void OnGameAborted()
    {
        // Quit is always recorded but posted only when interrupting that tutorial match; otherwise
        // a later OnGameEnded overwrites it.
        tutorialData.OnGameAborted();
        if (IsInterruptingGameplayTutorial)
        {
            OnTutorialStateDone();
        }
    }

    public void OnGameEnded()
    {
        var wasFirstInRank = false;
        if (GameManager.Instance.LastMatchResults != null)
        {
            // Rank 1 counts as first; with no match results the flag stays false and the tutorial
            // result becomes Lose.
            wasFirstInRank = 1 == GameManager.Instance.LastMatchResults.PlayerRank;
        }

        tutorialData.OnGameEnded(wasFirstInRank);
        // The match data is not cleared here; OnMatchMakingStart clears it for the next match.
        GolfGoliath.Instance.PostEvent("client_match", ParametersBuilder.Match(match, isConnectedWithUdp));
    }

    void TrackProposedUpgradesInClubsCustomization()
    {
        upgradableItems.Clear();

        // Every club from ClubsManager that can level up is recorded as a proposed upgrade.
        List<Club> clubs = Manager<ClubsManager>.Instance.GetClubList();
        for (int i = 0; i < clubs.Count; ++i)
        {
            TryAddProposedClubToUpdgradableItems(clubs[i]);
        }

        TryTrackUpgrade();
    }

    void TrackProposedUpgradesInOpenChestPage()
    {
        upgradableItems.Clear();

        List<ChestOpeningData.ChestOpeningItem> items = chestOpening.Items;
        for (int i = 0; i < items.Count; ++i)
        {
            ChestOpeningData.ChestOpeningItem item = items[i];
            // Only club-quantity items are looked up; other chest items are skipped.
            if (item.Type != BoxItem.BoxItemType.clubQuantity)
            {
                continue;
            }

            Club club = Manager<ClubsManager>.Instance.GetClub(item.ItemId);
            TryAddProposedClubToUpdgradableItems(club);
        }

        TryTrackUpgrade();
    }

    public void OnShopDealDescriptionExit(Club club)
    {
        // A null club returns before any data is touched.
        if(club == null)
        {
            return;
        }

        upgradableItems.Clear();

        // Add dealClub
        TryAddProposedClubToUpdgradableItems(club);

        TryTrackUpgrade();
    }

    public void OnClubUpgradeRequested(Club club)
    {
        upgradableItems.Clear();

        // Add user upgraded club, inside proposed club scroller or club customization popup
        upgradableItems.Add(UpgradeData.CreatePurchased(club.ID, club.Level, club.Quantity));

        TryTrackUpgrade();
    }

    void TryAddProposedClubToUpdgradableItems(Club club)
    {
        // Clubs that cannot level up are not added; a repeated club id is ignored by Add.
        if (club.CanLevelUp())
        {
            upgradableItems.Add(UpgradeData.CreateProposed(club.ID, club.Level, club.Quantity));
        }
    }

    void TryTrackUpgrade()
    {
        // Empties the collected upgrade entries, so each tracking pass ends with an empty set.
        upgradableItems.Clear();
    }

    public void OnPromoPopupDismissed(string promoSystemId, string promoId)
    {
        // Dismissal is sent with the dismissed flag true and success false; purchase completion
        // sends false and the purchase result.
        GolfGoliath.Instance.PostEvent("offer", ParametersBuilder.Offer(promoSystemId, promoId, CurrentPage, true, false));
    }

    public void OnPromoPurchaseFinished(string promoSystemId, string promoId, bool success)
    {
        GolfGoliath.Instance.PostEvent("offer", ParametersBuilder.Offer(promoSystemId, promoId, CurrentPage, false, success));
    }

    // MATCH

    public void OnNextHoleAssigned()
    {
        // The hole name is lowercased before it is stored.
        match.OnNextHole(GameManager.Instance.ThePlayer.CurrentHole.name.ToLower());
    }

    public void OnMatchShot()
    {
        match.OnShot();
    }

    public void OnHoleReached()
    {
        match.OnHoleReached();
    }

    // CUSTOMIZATION

    public void OnCustomizationEnter(CustomizationTabs currentTab)
    {
        OnEnteringCustomizationFromPlacement(CurrentPage, currentTab);
    }

    public void OnCustomizationTabChange(CustomizationTabs currentTab)
    {
        // An open customization is closed, and its event posted, before the new tab starts, so
        // each tab gets its own event.
        if (customization.IsInCustomization)
        {
            OnCustomizationExit();
        }

        OnEnteringCustomizationFromPlacement(CurrentPage, currentTab);
    }

    void OnEnteringCustomizationFromPlacement(string placement, CustomizationTabs currentTab)
    {
        customization.Clear();
        customization.OnEnter(placement, currentTab);
    }

    public void OnCustomizationExit()
    {
        // The tab is read before Clear resets the data; the CLUBS tab then triggers the
        // upgrade-proposal pass.
        var currentTab = customization.CurrentTab;

        customization.OnExit();
        GolfGoliath.Instance.PostEvent("character_customisation", ParametersBuilder.Customization(customization));
        customization.Clear();

        if (currentTab == CustomizationTabs.CLUBS)
        {
            TrackProposedUpgradesInClubsCustomization();
        }
    }

    // FACEBOOK

    public void OnFacebookRewardPopupShown()
    {
        // Returns without posting when player data or the referral prize is missing.
        if (PlayerData.Instance == null || PlayerData.Instance.FacebookReferralPrize == null)
        {
            return;
        }

        int numInvitedFriends = PlayerData.Instance.FacebookReferralPrize.RewardInfos.Count;
        int gpReward = PlayerData.Instance.FacebookReferralPrize.TotalReward;
        // Posts only when at least one friend accepted and the reward is positive.
        if (numInvitedFriends > 0 && gpReward > 0)
        {
            GolfGoliath.Instance.PostEvent("invite_accepted", ParametersBuilder.FacebookInviteAccepted(numInvitedFriends, gpReward));
        }
    }

    // SHOP

    public void OnShopEnter()
    {
        shopVisit.OnShopEnter(OriginPage, UIShopPopup.SectionShownAtStartup);
    }

    public void IsPurchasingChestFromShop()
    {
        shopVisit.OnWaitingForChestPurchase();
    }

    public void OnShopExit()
    {
        // While a chest purchase is pending the visit stays open; a later bag purchase in
        // OnVirtualPurchase posts it.
        if (!shopVisit.IsWaitingForChestPurchaseResponse)
        {
            TriggerShopVisitEvent();
        }
    }

    void TriggerShopVisitEvent()
    {
        // Duration is measured here, then the visit is posted and cleared for the next entry.
        shopVisit.OnShopExit();

        GolfGoliath.Instance.PostEvent("shop_visit", ParametersBuilder.ShopVisit(shopVisit));
        shopVisit.Clear();
    }

    // MATCH MAKING

    public void OnMatchMakingStart()
    {
        matchmaking.Clear();
        matchmaking.OnMatchMakingStart(OriginPage);
        // Match data is reset with matchmaking, so shots and holes from the previous match are not
        // carried over.
        match.Clear();
    }

    public void OnGameStartingReceived(string matchId)
    {
        // Both the matchmaking and match records get the same match id.
        matchmaking.SetMatchId(matchId);
        match.OnGameStarting(matchId);
    }

    public void OnMatchMakingTimeOut()
    {
        // The result is only stored here; OnMatchMakingEnd posts it.
        matchmaking.SetResult(MatchMakingData.Result.TimeOut);
    }

    public void OnMatchMakingQuit()
    {
        matchmaking.SetResult(MatchMakingData.Result.Quit);
    }

    public void OnMatchMakingEnd()
    {
        matchmaking.OnMatchMakingEnd();
        // Matchmaking data is not cleared after posting; the next OnMatchMakingStart clears it.
        GolfGoliath.Instance.PostEvent("match_making_result", ParametersBuilder.MatchMaking(matchmaking));
    }

    // ON-LINE NOTIFICATION

    public void OnFriendStatusNotification(FriendStatusNotificationInteraction interaction, bool isComingFromRemoteNotification)
    {
        GolfGoliath.Instance.PostEvent("friends_status_notifications", ParametersBuilder.FriendsStatusNotification(interaction, isComingFromRemoteNotification));
    }

    public void OnInviteSentFromFriendOnlineNotification()
    {
        GolfGoliath.Instance.PostEvent("room_invite", ParametersBuilder.RoomInvite_Sender("friend_online_notification"));
    }

    public void OnInviteSentFromFriendsScroller(bool isFirstInvitation)
    {
        // The first invitation is attributed to the social page, later ones to the room page.
        string location = "social_page";
        if (!isFirstInvitation)
        {
            location = "room_page";
        }

        GolfGoliath.Instance.PostEvent("room_invite", ParametersBuilder.RoomInvite_Sender(location));
    }

    public void OnRoomInviteNotificationInteraction(RoomInviteNotificationInteraction interaction, bool isPostponed)
    {
        GolfGoliath.Instance.PostEvent("room_invite", ParametersBuilder.RoomInvite_Receiver(interaction, isPostponed));
    }

    public void OnUdpConnectionStarted()
    {
        isConnectedWithUdp = true;
    }

    // AUXILIARY

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("MIT_DEBUG")]
    private static void Log(string logStr)
    {
    }
}
