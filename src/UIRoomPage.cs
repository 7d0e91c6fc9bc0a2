/*
 * Drives the friends-challenge room screen. It mirrors room state from
 * FriendsManager.Instance.Challenges into seat slots, mode buttons, the tier scroller, the Play
 * button and chat bubbles, and it sends the host's tier choices back to the room. Show start
 * subscribes to six challenge events and the room chat event, then replays the current seats,
 * tier, match status and playing users through the same handlers. Hide end removes every one of
 * those subscriptions. isUserHost, isRoomReady and usersInSlots are shared state that most
 * handlers read. isInitializingScroller is raised around scroller rebuilds so that rebuild-time
 * index reports are not sent back to the room.
 */
using golf;
using GolfNotification;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static FriendsChallenges;
using static GameManager;

public class UIRoomPage : UIPage, IChatPage
{
    [SerializeField] Text TfClassicLabel;
    [SerializeField] Text TfRushLabel;
    [SerializeField] UIEnhancedButton BtPlayClassic;
    [SerializeField] UIEnhancedButton BtPlayRush;
    [SerializeField] GameObject StrokeBtClassic;
    [SerializeField] GameObject StrokeBtRush;
    [SerializeField] GameObject ShadowBtClassic;
    [SerializeField] GameObject ShadowBtRush;
    [SerializeField] UITiersScroller TiersScroller;
    [SerializeField] Button btPlayNow;
    [SerializeField] Text TfPlayNowLabel;

    [SerializeField] GameObject matchInProgressGo;
    [SerializeField] Text tfMatchInProgress;
    [SerializeField] Text tfChat;

    [SerializeField] UIChatPanel chatPanel;
    [SerializeField] List<UIChallengeUser> usersList;

    UIFooter footer;
    UIHeader header;
    UISharedBackground backGround;

    bool isUserHost;
    bool isRoomReady;
    bool isInitializingScroller;
    List<Seat> usersInSlots = new List<Seat>();

    [SerializeField] GameObject FakeBtClassic;
    [SerializeField] GameObject FakeBtRush;
    [SerializeField] Text tfFakeBtClassic;
    [SerializeField] Text tfFakeBtRush;


    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        // The footer and header are hidden while the room is open, and QuitRoom shows the footer
        // again.
        footer = UIManager.Instance.Hide<UIFooter>();
        header = UIManager.Instance.Hide<UIHeader>();

        // The background is fetched once and cached. SkipAnimation is set before Show so the flag
        // is already in place when the show runs.
        if (backGround == null)
        {
            backGround = UIManager.Instance.Get<UISharedBackground>();
        }
        backGround.SkipAnimation = true;
        UIManager.Instance.Show<UISharedBackground>();

        // Clears the seats from an earlier visit, so nothing that runs before the seat replay
        // below can see stale seats.
        usersInSlots.Clear();

        TfClassicLabel.text = LocalizationManager.Instance.GetLocaleString("game_mode_title_standard");
        TfRushLabel.text = LocalizationManager.Instance.GetLocaleString("game_mode_title_rush");
        TfPlayNowLabel.text = LocalizationManager.Instance.GetLocaleString("menu_play_now");
        tfMatchInProgress.text = LocalizationManager.Instance.GetLocaleString("friends_challenge_match_in_progress");
        tfChat.text = LocalizationManager.Instance.GetLocaleString("menu_chat");
        tfFakeBtClassic.text = LocalizationManager.Instance.GetLocaleString("game_mode_title_standard");
        tfFakeBtRush.text = LocalizationManager.Instance.GetLocaleString("game_mode_title_rush");

        // These subscriptions pair one to one with the removals in InvokeHideEnd. An event added
        // here without a matching removal there would keep calling this page after it is hidden.
        FriendsManager.Instance.Challenges.OnUsersStatusUpdated += OnUsersStatusChanged;
        FriendsManager.Instance.Challenges.OnTierIdUpdated += OnTierUpdated;
        FriendsManager.Instance.Challenges.OnMatchStatusChanged += OnRoomStatusChanged;
        FriendsManager.Instance.Challenges.OnHostIdUpdated += OnHostIdUpdated;
        FriendsManager.Instance.Challenges.OnPlayingUsersUpdated += OnPlayingUsersUpdated;
        FriendsManager.Instance.Challenges.OnStartMatchAborted += OnStartMatchAborted;

        Manager<ChatManager>.Instance.OnRoomChatMessageReceived += OnChatMessageReceived;
        chatPanel.Init(this);

        // Host status must be known before UpdateGameMode and the seat replay, because
        // SelectButton, the scroller lock and the empty-slot toggles all read isUserHost.
        UpdateUserIsHost();
        isRoomReady = FriendsManager.Instance.Challenges.HasRoom;

        // With no room yet, the page shows one occupied seat for the local player, who then counts
        // as host. Otherwise the room's own seats are used.
        var seats = new List<Seat>();
        if (!isRoomReady)
        {
            seats.Add(Seat.NewOccupied(PlayerData.Instance.Id));
        }
        else
        {
            seats.AddRange(FriendsManager.Instance.Challenges.RoomSeats);
        }

        // UpdateGameMode rebuilds the scroller with isInitializingScroller raised, so an index
        // change reported during the rebuild is not sent to the room.
        var tierInfo = FriendsManager.Instance.Challenges.GetCurrentTierInfo();
        UpdateGameMode(tierInfo.gameMode, tierInfo.tierIndex);
        UpdateScrollerInteractable();

        // The handlers are called directly with current values, so the page starts in the same
        // state that later events would produce.
        OnUsersStatusChanged(seats);
        OnRoomStatusChanged(FriendsManager.Instance.Challenges.GetCurrentMatchStatus());

        OnPlayingUsersUpdated(FriendsManager.Instance.Challenges.GetPlayingUsers());
    }

    /// <summary>
    /// True when there is no room or when the local id equals the room's host id, so a player
    /// without a room gets full host controls.
    /// </summary>
    void UpdateUserIsHost()
    {
        isUserHost = !FriendsManager.Instance.Challenges.HasRoom || PlayerData.Instance.Id == FriendsManager.Instance.Challenges.RoomHostId;
    }

    protected override void InvokeHideEnd()
    {
        FriendsManager.Instance.Challenges.OnUsersStatusUpdated -= OnUsersStatusChanged;
        FriendsManager.Instance.Challenges.OnTierIdUpdated -= OnTierUpdated;
        FriendsManager.Instance.Challenges.OnMatchStatusChanged -= OnRoomStatusChanged;
        FriendsManager.Instance.Challenges.OnHostIdUpdated -= OnHostIdUpdated;
        FriendsManager.Instance.Challenges.OnPlayingUsersUpdated -= OnPlayingUsersUpdated;
        FriendsManager.Instance.Challenges.OnStartMatchAborted -= OnStartMatchAborted;

        Manager<ChatManager>.Instance.OnRoomChatMessageReceived -= OnChatMessageReceived;

        base.InvokeHideEnd();
    }


    /// <summary>
    /// Both sound overrides are empty, so this page plays no show or hide sound.
    /// </summary>
    public override void PlayShowSound()
    {

    }

    public override void PlayHideSound()
    {

    }

    /// <summary>
    /// The device back action goes through the same confirmation flow as the exit button.
    /// </summary>
    public override void OnBackButton()
    {
        Signal_OnBtExitRelease();
    }

    // The tier scroller announces its current row here.
    void Signal_OnActualItemChanged(int idx)
    {
        SendScrollerIndexChanged(idx);
    }

    /// <summary>
    /// Sends a tier change only when all four guards pass: the local player is host, a room exists,
    /// no scroller rebuild is running, and idx is a valid index into tierEntries. For example, with
    /// 5 entries an idx of 5 or -1 is dropped silently.
    /// </summary>
    void SendScrollerIndexChanged(int idx)
    {
        if (!isUserHost)
        {
            return;
        }
        if (!isRoomReady)
        {
            return;
        }
        if (isInitializingScroller)
        {
            return;
        }
        if (idx < 0 || idx >= TiersScroller.tierEntries.Count)
        {
            return;
        }
        // The scroller row is turned into that tier's config ID, which is the value the room
        // receives.
        TierConfig tier = TiersScroller.tierEntries[idx];
        FriendsManager.Instance.Challenges.SendChangeTier(tier.ID);
    }

    /// <summary>
    /// When IsHostAndWaitingForMatch reports true, the exit is ignored. Otherwise leaving needs a
    /// yes in the confirmation popup, and answering no does nothing.
    /// </summary>
    public void Signal_OnBtExitRelease()
    {
        if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch())
        {
            return;
        }

        UIFeedbackButtonsPopup.SetupAndShow("friends_challenge_leave_room_sure", "menu_yes", "menu_no",
            () => QuitRoom(),
            null);
    }

    /// <summary>
    /// Switches to standard mode and keeps the scroller's current row index. That index then goes
    /// through the same host and room guards as a scroll.
    /// </summary>
    public void Signal_OnBtPlayClassicRelease()
    {
        if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch())
        {
            return;
        }

        int idx = TiersScroller.scrollerController.GetActualItemIdx();          // numero real del tier
        UpdateGameMode(GameplayTypes.standard, idx);                            // actualiza el gameplayType y actualiza el seleccionado en el scroll
        SendScrollerIndexChanged(idx);                                          // informa a los demás usuarios que se ha cambiado de modo
    }

    /// <summary>
    /// The rush counterpart of the classic handler. The current row index is forced into the
    /// scroller rebuilt for rush.
    /// </summary>
    public void Signal_OnBtPlayRushRelease()
    {
        if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch())
        {
            return;
        }

        int idx = TiersScroller.scrollerController.GetActualItemIdx();          // numero real del tier
        UpdateGameMode(GameplayTypes.rush, idx);                                // actualiza el gameplayType y actualiza el seleccionado en el scroll
        SendScrollerIndexChanged(idx);                                          // informa a los demás usuarios que se ha cambiado de modo
    }

    /// <summary>
    /// Empty seats are interactable only for the host, as set in OnUsersStatusChanged. Tapping one
    /// opens the social page with its back button on and the footer hidden.
    /// </summary>
    public void Signal_OnEmptyUserReleased()
    {
        if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch())
        {
            return;
        }

        GameAudioManager.Instance.PlaySound("click", false);
        var socialPage = UIManager.Instance.Show<UISocialPage>();
        socialPage.ToggleBackButton(true);
        UIManager.Instance.Hide<UIFooter>();
    }

    /// <summary>
    /// Only the host can start a match. Play is hidden as soon as the request is sent.
    /// OnRoomStatusChanged shows it again when the status is neither PLAYING nor WAITING_FOR_MATCH
    /// and at least two seats are occupied.
    /// </summary>
    public void Signal_OnBtPlayRelease()
    {
        if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch())
        {
            return;
        }
        if (!isUserHost)
        {
            return;
        }

        FriendsManager.Instance.Challenges.RequestRoomMatchStart();

        btPlayNow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Leaving shows the social page without its back button and brings back the footer that show
    /// start hid.
    /// </summary>
    void QuitRoom()
    {
        FriendsManager.Instance.Challenges.LeaveCurrentRoom();
        var socialPage = UIManager.Instance.Show<UISocialPage>();
        socialPage.ToggleBackButton(false);
        UIManager.Instance.Show<UIFooter>();
    }


    /// <summary>
    /// Hosts see the two real mode buttons. The selected one is non-interactable, stroked,
    /// unshadowed and scaled to 1.2, and the other is tappable, shadowed and scaled to 0.95.
    /// Non-hosts get only the fake button for the current mode. For example, a host in rush gets
    /// BtPlayClassic tappable at 0.95 and BtPlayRush locked at 1.2.
    /// </summary>
    void SelectButton(GameplayTypes gameplayType)
    {
        bool isRushGameplay = gameplayType == GameManager.GameplayTypes.rush;

        BtPlayClassic.gameObject.SetActive(isUserHost);     // activa el boton clásico
        BtPlayRush.gameObject.SetActive(isUserHost);        // activa el boton de rush

        FakeBtClassic.gameObject.SetActive(!isUserHost && !isRushGameplay);     // activamos el imposter del boton clasico si el user no es host
        FakeBtRush.gameObject.SetActive(!isUserHost && isRushGameplay);         // activamos el imposter del boton rush si el user no es host

        // HOST
        if (isUserHost)
        {
            BtPlayClassic.interactable = isRushGameplay && isUserHost;          // activar interactable clasico
            StrokeBtClassic.SetActive(!isRushGameplay);                         // activar boton seleccionado clasico
            ShadowBtClassic.SetActive(isRushGameplay);                          // la sombra es contraria a la del seleccionado
            BtPlayClassic.transform.localScale = !isRushGameplay ? Vector3.one * 1.2f : Vector3.one * 0.95f;

            BtPlayRush.interactable = !isRushGameplay && isUserHost;            // activar interactable rush

            StrokeBtRush.SetActive(isRushGameplay);
            ShadowBtRush.SetActive(!isRushGameplay);
            BtPlayRush.transform.localScale = isRushGameplay ? Vector3.one * 1.2f : Vector3.one * 0.95f;
        }
    }

    /// <summary>
    /// Stores the mode in GameManager and rebuilds the scroller for that mode at forcedIdx with the
    /// echo guard raised. It then refreshes the buttons. The flag is cleared as soon as
    /// InitScroller returns, so an index report that comes after that is sent.
    /// </summary>
    void UpdateGameMode(GameManager.GameplayTypes gameMode, int forcedIdx = -1)
    {
        GameManager.Instance.SelectedGameplayType = gameMode;
        isInitializingScroller = true;
        TiersScroller.InitScroller(ConfigurationManager.Instance.TiersConfigs.TiersConfigByID, (int)gameMode, forcedIdx, true);
        isInitializingScroller = false;

        SelectButton(gameMode);
    }

    /// <summary>
    /// Non-hosts can neither press the arrows nor drag the ScrollRect, so their scroller moves only
    /// through OnTierUpdated.
    /// </summary>
    void UpdateScrollerInteractable()
    {
        TiersScroller.btScrollLeft.interactable = isUserHost;
        TiersScroller.btScrollRight.interactable = isUserHost;
        TiersScroller.scrollerController.GetComponent<ScrollRect>().enabled = isUserHost;
    }

    /// <summary>
    /// The seats are copied before sorting, so the caller's list is left unchanged. Slot i shows
    /// sorted seat i, and slots past the seat count become empty seats that only the host can tap.
    /// </summary>
    void OnUsersStatusChanged(List<Seat> seats)
    {
        isRoomReady = FriendsManager.Instance.Challenges.HasRoom;
        usersInSlots = SortSeats(new List<Seat>(seats));
        // With no room and no seats the player is no longer in the room, so the social page is
        // shown and the slots keep their old contents.
        if (!isRoomReady && usersInSlots.Count <= 0)     // No más en esta sala
        {
            var socialPage = UIManager.Instance.Show<UISocialPage>();
            socialPage.ToggleBackButton(false);
            return;
        }

        // set user / empty slots
        for (int i = 0; i < usersList.Count; i++)
        {
            UIChallengeUser userUISlot = usersList[i];
            if (i < usersInSlots.Count)  // user
            {
                Seat userSeat = usersInSlots[i];
                userUISlot.Setup(userSeat, i);
                // The playing-users list is fetched again for each filled slot to set that slot's
                // match-in-progress marker.
                userUISlot.ToggleMatchInProgress(FriendsManager.Instance.Challenges.GetPlayingUsers().Contains(userUISlot.UserID));            // mostrar el match in progress de este user
            }
            else            // empty slot
            {
                userUISlot.Setup(null, i);
                userUISlot.ToggleInteractable(isUserHost);
            }
        }

        // mostrar botón play cuando el host es el usuario y tenemos un mínimo de 2 usuarios
        UpdateChatMessagesStatus();
        OnRoomStatusChanged(FriendsManager.Instance.Challenges.GetCurrentMatchStatus());
    }

    /// <summary>
    /// Orders seats with the host first, then the local player, then seats that are not Reserved
    /// before Reserved ones, and finally by descending UserId. Without a room the local player
    /// counts as host. Example: host H, local player L, occupied B and A, reserved C gives H, L, B,
    /// A, C.
    /// </summary>
    List<Seat> SortSeats(List<Seat> seats)
    {
        FriendsManager.Instance.Challenges.Log(nameof(SortSeats));

        string hostId = string.Empty;
        if (!isRoomReady)
        {
            hostId = PlayerData.Instance.Id;
        }
        else
        {
            hostId = FriendsManager.Instance.Challenges.RoomHostId;
        }

        seats.Sort((x, y) =>
        {
            // host
            if (y.UserId == hostId)                                                                      // Host y tú a la derecha  
            {
                return 1;
            }
            if (x.UserId == hostId)                                                                      // Host y tú a la derecha
            {
                return -1;
            }
            // self
            if (y.UserId == PlayerData.Instance.Id)                                                      // tú
            {
                return 1;
            }
            if (x.UserId == PlayerData.Instance.Id)                                                      // tú
            {
                return -1;
            }
            // agregar este dos if para que nos queden a la derecha de los que si estan todavía en la sala
            if (x.CurrentState == Seat.State.Reserved && y.CurrentState != Seat.State.Reserved)
            {
                return 1;
            }
            if (x.CurrentState != Seat.State.Reserved && y.CurrentState == Seat.State.Reserved)
            {
                return -1;
            }
            return -x.UserId.CompareTo(y.UserId);
        });
        return seats;
    }

    /// <summary>
    /// If the mode changed, the buttons and the whole scroller are rebuilt at the room's tier index
    /// with the echo guard raised. If only the tier changed, the scroller moves to the new index
    /// unless it is already there.
    /// </summary>
    void OnTierUpdated(FriendsChallenges.ChallengeTierInfo tierInfo)
    {
        // select button
        if (GameManager.Instance.SelectedGameplayType != tierInfo.gameMode)
        {
            GameManager.Instance.SelectedGameplayType = tierInfo.gameMode;
            SelectButton(tierInfo.gameMode);

            isInitializingScroller = true;
            TiersScroller.InitScroller(ConfigurationManager.Instance.TiersConfigs.TiersConfigByID, (int)tierInfo.gameMode, tierInfo.tierIndex, true);
            isInitializingScroller = false;
        }
        else
        {
            if (tierInfo.tierIndex != TiersScroller.scrollerController.GetActualItemIdx())
            {
                TiersScroller.scrollerController.SetScrollActualItemIdx(tierInfo.tierIndex);
            }
        }
    }

    /// <summary>
    /// PLAYING and WAITING_FOR_MATCH both hide Play, and only PLAYING shows the in-progress banner.
    /// Any other status shows Play to a host who has at least two occupied seats.
    /// </summary>
    void OnRoomStatusChanged(room_status_changed.status_enum status)
    {
        switch (status)
        {
            case room_status_changed.status_enum.PLAYING:
                btPlayNow.gameObject.SetActive(false);
                matchInProgressGo.SetActive(true);
                break;
            case room_status_changed.status_enum.WAITING_FOR_MATCH:
                btPlayNow.gameObject.SetActive(false);
                matchInProgressGo.SetActive(false);
                break;
            default:
                btPlayNow.gameObject.SetActive(isUserHost && AreThereAtLeastTwoJoinedUsers());
                matchInProgressGo.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Only Occupied seats count, so Reserved seats never enable Play. For example, Occupied,
    /// Occupied, Reserved gives 2, which returns true.
    /// </summary>
    bool AreThereAtLeastTwoJoinedUsers()
    {
        if (usersInSlots == null)
        {
            return false;
        }

        var occupiedSeats = 0;
        for (var i = 0; i < usersInSlots.Count; i++)
        {
            if (usersInSlots[i].CurrentState == Seat.State.Occupied)
            {
                occupiedSeats += 1;
            }

        }
        return occupiedSeats >= 2;
    }

    /// <summary>
    /// A host change can flip this player's rights, so scroller access, empty seats, buttons and
    /// Play visibility are all recomputed.
    /// </summary>
    void OnHostIdUpdated(string hostId)
    {
        UpdateUserIsHost();
        UpdateScrollerInteractable();
        // Slots from usersInSlots.Count onward are the empty ones, so only their tap state follows
        // the new host status.
        for (int i = usersInSlots.Count; i < usersList.Count; i++)
        {
            usersList[i].ToggleInteractable(isUserHost);
        }

        SelectButton(GameManager.Instance.SelectedGameplayType);

        OnRoomStatusChanged(FriendsManager.Instance.Challenges.GetCurrentMatchStatus());
    }

    /// <summary>
    /// Marks each slot whose UserID is in users and clears the marker on all the others, then
    /// reapplies the stored chat messages.
    /// </summary>
    void OnPlayingUsersUpdated(List<string> users)
    {
        for (int i = 0; i < usersList.Count; i++)
        {
            if (users.Contains(usersList[i].UserID))
                usersList[i].ToggleMatchInProgress(true);
            else
                usersList[i].ToggleMatchInProgress(false);
        }

        UpdateChatMessagesStatus();
    }

    /// <summary>
    /// isHost limits only the notification cleanup. Every player sees the decline message, which is
    /// set up before Show so its text is ready when it appears.
    /// </summary>
    void OnStartMatchAborted(bool isHost)
    {
        // borro la siguiente notificación porque no tiene sentido recordar que hay que jugar un desafío que no esta ocurriendo
        if (isHost && NotificationsManager.Instance.IsShowingNotificationOfType(NotificationType.ChallengeMatchStart))
        {
            NotificationsManager.Instance.RemoveNotificationsOfType(NotificationType.ChallengeMatchStart);
        }

        UIFeedbackMessage uiFeedbackMessage = UIManager.Instance.Get<UIFeedbackMessage>();
        uiFeedbackMessage.Setup(LocalizationManager.Instance.GetLocaleString("friends_challenge_everybody_declined"), false);
        UIManager.Instance.Show<UIFeedbackMessage>();
    }

    /// <summary>
    /// Walks only the filled slots, so usersList needs at least usersInSlots.Count entries. Each
    /// slot shows the first stored message whose userId matches, or is cleared when no message
    /// matches.
    /// </summary>
    void UpdateChatMessagesStatus()
    {
        List<ChatManager.ChatMessageInfo> chatMessages = FriendsManager.Instance.Challenges.GetChatMessages();
        for (int i = 0; i < usersInSlots.Count; i++)
        {
            UIChallengeUser userUISlot = usersList[i];
            ChatManager.ChatMessageInfo chatMessageInfo = chatMessages.Find(o => o.userId == userUISlot.UserID);
            if (chatMessageInfo != null)
            {
                userUISlot.chatRoot.ReceivedChatMessage(chatMessageInfo.messageId);
            }
            else
            {
                userUISlot.chatRoot.ClearChat();
            }
        }
    }



    /// <summary>
    /// Unlike UpdateChatMessagesStatus, this scans every slot, including empty ones, and passes
    /// true to ReceivedChatMessage.
    /// </summary>
    void OnChatMessageReceived(ChatManager.ChatMessageInfo messageInfo)
    {
        Manager<ChatManager>.Instance.Log($"{nameof(OnChatMessageReceived)}: playerId: {messageInfo.userId} messageId: {messageInfo.messageId} messageCategory: {messageInfo.messageCategory}");

        for (int i = 0; i < usersList.Count; i++)
        {
            UIChallengeUser userUISlot = usersList[i];

            // find the message's user 
            if (userUISlot.UserID == messageInfo.userId)
            {
                // activate the message and if needed the panel
                userUISlot.chatRoot.ReceivedChatMessage(messageInfo.messageId, true);
            }
        }
    }

    /// <summary>
    /// Closing the shared chat panel also closes each slot's chat menu.
    /// </summary>
    public void OnChatPanelClosed()
    {
        for (int i = 0; i < usersList.Count; i++)
        {
            usersList[i].chatMenu.OnChatHideClick();
        }
    }

    public void SendChat(ChatManager.ChatIDs messageId, ChatManager.ChatCategories messageCategory)
    {
        Manager<ChatManager>.Instance.Log("SendChat messageId: " + messageId + " messageCategory: " + messageCategory);
        Manager<ChatManager>.Instance.SendRoomChat(messageId, messageCategory);
    }

    /// <summary>
    /// The category follows the current isUserHost, so it changes after a host handover.
    /// </summary>
    public ChatManager.ChatCategories GetDefaultChatCategory()
    {
        if (isUserHost)
        {
            return ChatManager.ChatCategories.chat_host_room;
        }
        else
        {
            return ChatManager.ChatCategories.chat_room;
        }
    }

    /// <summary>
    /// Sets the offset type to Panel after the base setup has run.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        BaseOffset = OffsetType.Panel;
    }
}
