/*
 * Drives the badge on a friends entry point. The badge shows either the occupied seat count of the
 * current room or the number of online friends. A separate "!" marker appears for unread room
 * chat. Subscribe attaches the badge to a UIObject. Its ShowStart then registers for friend, room
 * and chat events and refreshes, and its HideEnd removes them all again. Every room or
 * online-count change re-runs Setup, while chat messages only touch the chat marker and its
 * counter.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using golf;

public class UIFriendsBadge : MonoBehaviour
{
    [SerializeField]
    private GameObject badgeGo = null;

    [SerializeField]
    private Text tfBadgeCount = null;

    [SerializeField]
    private GameObject chatGo = null;

    [SerializeField]
    private Text tfChatCount = null;

    private UIRoomPage roomPage;
    private int chatCounter = 0;
    /// <summary>
    /// Guards against registering the manager callbacks twice when ShowStart fires again without a
    /// HideEnd in between.
    /// </summary>
    private bool hasRegisteredCallbacks = false;

    public void Subscribe(UIObject target)
    {
        Manager<ChatManager>.Instance.Log("Subscribe UIFriendsBadge", CustomLogger.MessageType.Normal);

        target.ShowStart += Show;
        target.HideEnd += Hide;

        // Each new subscription starts with no unread chat.
        ResetChat();
    }

    public void Unsubscribe(UIObject target)
    {
        target.ShowStart -= Show;
        target.HideEnd -= Hide;
    }

    private void Show(UIObject target)
    {
        Manager<ChatManager>.Instance.Log("Show UIFriendsBadge", CustomLogger.MessageType.Normal);

        if (!hasRegisteredCallbacks)
        {
            FriendsManager.Instance.Challenges.OnUsersStatusUpdated += OnRoomUsersChanged;
            FriendsManager.Instance.Challenges.OnMatchStatusChanged += OnRoomStatusChanged;

            FriendsManager.Instance.UserFriends.OnFriendsOnlineCountChanged += OnOnlineUsersCountChanged;

            Manager<ChatManager>.Instance.OnRoomChatMessageReceived += OnChatMessageReceived;

            // The room page is resolved lazily and before the chat callback is registered, so
            // OnChatMessageReceived never runs with it unset.
            if (roomPage == null)
            {
                roomPage = UIManager.Instance.Get<UIRoomPage>();
            }
            roomPage.ShowStart += OnRoomPageEnter;

            hasRegisteredCallbacks = true;
        }

        Setup();
    }

    private void Hide(UIObject target)
    {
        Manager<ChatManager>.Instance.Log("Hide UIFriendsBadge", CustomLogger.MessageType.Normal);

        // Removing a handler that is not registered leaves a C# event unchanged, so Hide is
        // harmless even without a prior Show.
        FriendsManager.Instance.Challenges.OnUsersStatusUpdated -= OnRoomUsersChanged;
        FriendsManager.Instance.Challenges.OnMatchStatusChanged -= OnRoomStatusChanged;

        FriendsManager.Instance.UserFriends.OnFriendsOnlineCountChanged -= OnOnlineUsersCountChanged;

        Manager<ChatManager>.Instance.OnRoomChatMessageReceived -= OnChatMessageReceived;

        if (roomPage != null)
        {
            roomPage.ShowStart -= OnRoomPageEnter;
        }

        hasRegisteredCallbacks = false;
    }

    private void Setup()
    {
        int onlineFriendsCount = 0;
        bool hasRoom = false;

        // Without a Facebook login, both counts stay at zero and the badge is hidden.
        if (GolfFacebook.Instance.IsLoggedIn)
        {
            onlineFriendsCount = FriendsManager.Instance.UserFriends.OnlineFriendsCount;
            hasRoom = FriendsManager.Instance.Challenges.HasRoom;
        }

        // A room takes priority over online friends. With 2 of 4 seats occupied, the badge reads
        // "2".
        if (hasRoom)
        {
            badgeGo.SetActive(true);

            int occupiedSeatCount = FriendsManager.Instance.Challenges.RoomSeats.Count(o => o.CurrentState == Seat.State.Occupied);
            int capacity = FriendsManager.Instance.Challenges.RoomSeats.Count;
            tfBadgeCount.text = occupiedSeatCount.ToString();
        }
        else if (onlineFriendsCount > 0)
        {
            badgeGo.SetActive(true);
            tfBadgeCount.text = onlineFriendsCount.ToString();
        }
        else
        {
            badgeGo.SetActive(false);
        }

        // The chat marker reflects the counter from earlier messages, and its text is always "!".
        if (chatCounter > 0)
        {
            chatGo.SetActive(true);
            UpdateChatGfx();
        }
        else
        {
            chatGo.SetActive(false);
        }
    }


    private void ResetChat()
    {
        chatGo.SetActive(false);
        chatCounter = 0;
    }

    private void UpdateChatGfx()
    {
        tfChatCount.text = "!";
    }

    private void OnRoomUsersChanged(List<Seat> usersStatus)
    {
        Setup();
    }

    private void OnRoomStatusChanged(room_status_changed.status_enum status)
    {
        Setup();
    }

    private void OnOnlineUsersCountChanged(int count)
    {
        Setup();
    }

    private void OnRoomPageEnter(UIObject page)
    {
        ResetChat();
    }

    private void OnChatMessageReceived(ChatManager.ChatMessageInfo messageInfo)
    {
        // If the room page is visible, the player is already seeing the chat, so nothing counts as
        // unread.
        if (roomPage.gameObject.activeInHierarchy)
        {
            ResetChat();
            return;
        }

        // Deactivating and reactivating the marker re-runs OnDisable and OnEnable on its
        // components.
        chatGo.SetActive(false);
        chatGo.SetActive(true);
        chatCounter++;
        GameAudioManager.Instance.PlaySound("ready", false);

        UpdateChatGfx();
    }
}
