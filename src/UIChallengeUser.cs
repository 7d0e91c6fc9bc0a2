/*
 * Fills one seat of a challenge room with its user's number, name, host mark, waiting or ready
 * state and avatar, or shows an empty slot. Setup resolves the seat's user through UpdateUserInfos
 * and then draws it with SetupVisible. The user can be the player, a friend or a stranger. Avatars
 * may arrive later through callbacks, which are matched against the pending avatarUrl. A failed
 * load is requested again, up to a fixed number of failures.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIChallengeUser : MonoBehaviour
{
    [SerializeField] private Text TfName;
    [SerializeField] private Text TfHost;
    [SerializeField] private Text TfMatchInProgress;
    [SerializeField] private Color HostTextsColor = Color.yellow;
    [SerializeField] private Color UserTextsColor = Color.white;
    [SerializeField] private Image IconUser;
    [SerializeField] private GameObject HostGo;
    [SerializeField] private GameObject EmptyUserGo;
    [SerializeField] private GameObject ChatUIGo;
    [SerializeField] private GameObject OccupiedUserGo;
    [SerializeField] private GameObject WaitingForUserGo;
    [SerializeField] private GameObject ReadyUserGo;
    [SerializeField] private GameObject CurrentUserGo;
    [SerializeField] private GameObject MatchInProgressGo;
    [SerializeField] private RectTransform LoadingRectTransform;
    /// <summary>
    /// Turns per second of the loading spinner, where the sign sets the direction. At -0.7 the
    /// angle after 1 second is -252 degrees.
    /// </summary>
    [SerializeField] private float rotationFrequency = -0.7f;
    [SerializeField] private Button AddUserBtn;
    [SerializeField] private List<Graphic> HostColoredParts;
    [SerializeField] private Text TfNumber;

    public UIChatMenu chatMenu;
    public UIChatPlayer chatRoot;

    private string userId = string.Empty;
    private string avatarUrl = string.Empty;
    private int avatarFailReceivedAttempts;
    /// <summary>
    /// At the 7th failure the retries stop, so there is one request plus at most six retries.
    /// UpdateUserInfos resets the count for each new user.
    /// </summary>
    private int avatarFailReceivedMaxAttempts = 7;

    private Sprite userAvatar;
    private CoreUserDetails userDetails;

    private bool isThePlayer;
    private bool isTheHost;

    /// <summary>
    /// Empty for an empty seat, because SetupEmpty clears it.
    /// </summary>
    public string UserID
    {
        get
        {
            return userId;
        }
    }

    private void Update()
    {
        if (LoadingRectTransform.gameObject.activeInHierarchy)
        {
            LoadingRectTransform.rotation = Quaternion.Euler(0f, 0f, Time.time * rotationFrequency * 360f);
        }
    }

    public void Setup(Seat userSlot, int index)
    {
        // The seat index starts at 0, so the label shows index 0 as 1.
        TfNumber.text = (index + 1).ToString();

        if (userSlot == null)
        {
            SetupEmpty();
            return;
        }

        // This must run before SetupVisible, because it sets the host, player and avatar fields
        // that SetupVisible reads.
        UpdateUserInfos(userSlot.UserId);

        // A reserved seat is drawn as waiting, with the waiting text in place of the name.
        SetupVisible(userSlot.CurrentState == Seat.State.Reserved);
        ToggleChatUI(isThePlayer);
        chatRoot.ClearChat();
    }

    public void ToggleInteractable(bool interactable)
    {
        AddUserBtn.interactable = interactable;
    }

    public void ToggleMatchInProgress(bool active)
    {
    }

    private void SetupVisible(bool isWaiting)
    {
        EmptyUserGo.SetActive(false);
        OccupiedUserGo.SetActive(true);
        
        WaitingForUserGo.SetActive(isWaiting);
        ReadyUserGo.SetActive(!isWaiting);
        HostGo.SetActive(isTheHost);
        
        if (CurrentUserGo != null)
        {
            CurrentUserGo.SetActive(isThePlayer);
        }
        
        foreach (Graphic coloredPart in HostColoredParts)
        {
            // The host colour marks the player's own seat, not the room host's seat.
            coloredPart.color = isThePlayer ? HostTextsColor : UserTextsColor; 
        }

        TfHost.text = LocalizationManager.Instance.GetLocaleString("room_host");
        TfName.text = GetName();
        if (isWaiting)
        {
            TfName.text = LocalizationManager.Instance.GetLocaleString("room_waiting");
        }

        TfMatchInProgress.text = LocalizationManager.Instance.GetLocaleString("friends_challenge_in_match");

        // The sprite can still be unset while the avatar loads. OnAvatarReceived replaces it when
        // the matching URL arrives.
        IconUser.sprite = userAvatar;
    }

    private string GetName()
    {
        if (userDetails == null)
        {
            return string.Empty;
        }

        string playerId = userDetails.Id;
        // The player's own name is shown as stored. Other users' names go through the display name
        // builder.
        if (playerId.Equals(PlayerData.Instance.Id))
        {
            // Current player
            return userDetails.DisplayName;
        }

        return CoreUserDetails.BuildDisplayNameFromFacebookName(userDetails.DisplayName);
    }

    private void ToggleChatUI(bool enabled)
    {
    }

    private void SetupEmpty()
    {
        EmptyUserGo.SetActive(true);
        OccupiedUserGo.SetActive(false);

        TfName.text = string.Empty;

        userId = string.Empty;
        isThePlayer = false;
        isTheHost = false;
        avatarUrl = string.Empty;
    }

    private void OnAvatarReceived(Sprite avatarSprite, string requestedUrl)
    {
        // Only the URL recorded by the last UpdateDetails counts, so a late result for a user who
        // used to sit in this seat is dropped.
        if (requestedUrl != avatarUrl)
        {
            // Another user's avatar received, nothing to do in this slice now
            return;
        }

        IconUser.sprite = avatarSprite;
        avatarUrl = string.Empty;
    }

    /// <summary>
    /// A failed load of the URL still pending here requests again at once, until
    /// avatarFailReceivedMaxAttempts failures for the seat's user.
    /// </summary>
    private void OnAvatarFailedReceived(string requestedUrl)
    {
        if (requestedUrl != avatarUrl)
        {
            return;
        }

        avatarUrl = string.Empty;
        // Just retry for now
        if (++avatarFailReceivedAttempts < avatarFailReceivedMaxAttempts)
        {
            UpdateDetails(userDetails);
        }
    }

    private void UpdateUserInfos(string id)
    {
        isTheHost = false;

        userId = id;
        avatarUrl = string.Empty;
        avatarFailReceivedAttempts = 0;

        // Inside a room, the host is the room's host ID. Outside a room, the player counts as the
        // host.
        if (FriendsManager.Instance.Challenges.HasRoom)
        {
            isTheHost = id.Equals(FriendsManager.Instance.Challenges.RoomHostId);
        }
        else
        {
            //Updating for lobby or pending
            isTheHost = id.Equals(PlayerData.Instance.Id);
        }

        // Update slot details
        if (id == PlayerData.Instance.Id)
        {
            isThePlayer = true;
            userDetails = PlayerData.Instance.CoreDetails;
            userAvatar = PlayerData.Instance.AvatarSprite;
            
            IconUser.sprite = userAvatar;
        }
        else
        {
            isThePlayer = false;
            // Friends are checked before strangers. If the ID is found in neither, an error is
            // logged and the details and avatar are cleared, so the name shows empty.
            FriendData friendData = FriendsManager.Instance.UserFriends.GetFriendData(id);
            if (friendData != null)
            {
                UpdateDetails(friendData.CoreDetails);
            }
            else
            {
                UserData strangerData = StrangerUsersManager.Instance.GetDataForUser(id);
                if (strangerData != null)
                {
                    UpdateDetails(strangerData.CoreDetails);
                }
                else
                {
                    FriendsManager.Instance.Challenges.Log("user " + id + " not found in Friends Manager!!", CustomLogger.MessageType.Error);
                    userDetails = null;
                    userAvatar = null;
                }
            }
        }
    }

    private void UpdateDetails(CoreUserDetails coreDetails)
    {
        userDetails = coreDetails;
        // The out URL is the pending request that both avatar callbacks are checked against.
        userAvatar = UserAvatar.GetOrRequestUserAvatar(
            userDetails.Id,
            OnAvatarReceived,
            OnAvatarFailedReceived,
            out avatarUrl,
            UserAvatar.SizeTier.Default);
    }
}
