/*
 * Fills one row of the friends list from a UIFriendData. The row is shown as one of two layouts: a
 * Facebook invite prompt, or a full friend entry with avatar, online state, rank, winnings, flag
 * and a challenge button. Setup is the single entry point and can be re-run on the same row, as
 * UpdateStatus does. The avatar is requested from SpriteCacheManager, and its success and failure
 * callbacks retry and filter stale replies using the avatarUrl and userId fields. The remaining
 * public methods are UI signal handlers that forward to the friends, Facebook, analytics and UI
 * managers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using golf;
using Mit_Facebook.Utils;
using DALTETEC.Core;

public class UIFriendItem : MonoBehaviour
{
    [Header("References")]
    public Button bt;
    public GameObject avatarRoot;

    public GameObject friendGo;
    public GameObject friendOnlineGo;
    public GameObject friendOfflineGo;
    public GameObject fbSpamGo;
    public GameObject fbUserGo;
    public GameObject giftButtonGo;
    public Image giftIcon;

    public Image avatarImage;
    public Text tfUserName;
    public Text tfExpStarsValue;
    public Text tfRankName;
    public Text tfTotalWinning;

    public Text tfOnlineStatus;
    public Text tfRecentlyOnlineStatus;
    public GameObject cashIco;
    public GameObject onlineStatusObj;
    public GameObject recentlyOnlineStatusObj;
    public Image flagIcon;

    public Text tfFbSpamLabel1;
    public Text tfFbSpamLabel2;

    public Text tfFbUserName;
    public Text tfFbUserInviteReward;

    public UIEnhancedButton btChallenge;
    public UIEnhancedButton btChallengeNotChallengeable;
    public UIEnhancedButton btInvite;
    public UIEnhancedButton btJoin;
    public Text tfChallenge;
    public Text tfChallengeNotChallengeable;
    public Text tfInvite;
    public Text tfJoin;


    [NonSerialized]
    public UIFriendData friendData;
    /// <summary>
    /// The id that keyed the current avatarUrl: the friend's user id in the same data center,
    /// otherwise their Facebook id. Clearing it forces the URL to be rebuilt on the next
    /// SetupAsFriend.
    /// </summary>
    private string userId = string.Empty;
    private string avatarUrl;
    /// <summary>
    /// Consecutive avatar load failures. It is reset by Setup and by a successful load.
    /// </summary>
    private int avatarFailReceivedAttempts;
    /// <summary>
    /// Polling start time. A value of -1 disables the check in Update.
    /// </summary>
    private float updateCanInteractWithFriendTimer = -1f;

    private UIManager uiManager;
    private GameManager gameManager;
    private UISocialPage socialPage;


    /// <summary>
    /// After this many failed loads in a row, the row settles on the default avatar and stops
    /// retrying.
    /// </summary>
    private int avatarFailReceivedMaxAttempts = 7;

    /// <summary>
    /// Resets per-row state before choosing a layout, so a reused row carries nothing over from its
    /// previous friend except the cached avatar keys.
    /// </summary>
    public void Setup(UIFriendData _friendData)
    {
        uiManager = UIManager.Instance;
        gameManager = GameManager.Instance;
        socialPage = uiManager.Get<UISocialPage>();

        giftButtonGo.SetActive(false);

        friendData = _friendData;
        if (onlineStatusObj != null)
        {
            onlineStatusObj.SetActive(false);
        }
        if (recentlyOnlineStatusObj)
        {
            recentlyOnlineStatusObj.SetActive(false);
        }
        // The row's main button is only active for challengeable friends.
        bt.gameObject.SetActive(friendData.IsChallengableFriend);

        updateCanInteractWithFriendTimer = -1f;
        avatarFailReceivedAttempts = 0;

        // The spam-invite flag is checked first, ahead of the invitable flag.
        if (friendData.isFbSpamInvite)
        {
            SetupAsFacebookSpamInvite();
        }
        else if (friendData.isInvitableFriend)
        {
            SetupAsInvitableFriend();
        }
        else
        {
            SetupAsFriend();
        }
    }

    private void SetupAsFacebookSpamInvite()
    {
        friendGo.SetActive(false);
        fbSpamGo.SetActive(true);
        fbUserGo.SetActive(false);
        avatarRoot.SetActive(false);


        btChallenge.gameObject.SetActive(false);
        btChallengeNotChallengeable.gameObject.SetActive(false);
        btInvite.gameObject.SetActive(true);
        btInvite.interactable = true;

        tfInvite.text = LocalizationManager.Instance.GetLocaleString("friends_invite");

        tfFbSpamLabel1.text = LocalizationManager.Instance.GetLocaleString("friends_invite_50_friends");

        string getCoinDescr = LocalizationManager.Instance.GetLocaleString("friends_invite_reward");
        // Replaces every '$' in the localized text with the referral reward, formatted with group
        // separators.
        getCoinDescr = getCoinDescr.Replace("$", StringUtils.FormatGroupSeparator(ConfigurationManager.Instance.GetFacebookReferralRewardCoins()));
        tfFbSpamLabel2.text = getCoinDescr;

        // Clearing both keys makes a later SetupAsFriend on this row rebuild its avatar URL.
        userId = string.Empty;
        avatarUrl = string.Empty;
    }


    private void SetupAsInvitableFriend()
    {
    }

    private void SetupAsFriend()
    {
        string friendUserId = friendData.friendData.CoreDetails.Id;
        bool isInSameDataCenter = friendData.friendData.StatusDetails.IsInSameDataCenter;
        bool isOnline = friendData.friendData.StatusDetails.IsOnline;
        bool wasRecentlyOnline = FriendsManager.Instance.OnlineTimeRecords.WasRecentlyOnline(friendUserId);

        if (onlineStatusObj != null)
        {
            onlineStatusObj.SetActive(isOnline);
        }

        if (recentlyOnlineStatusObj != null)
        {
            // "Recently online" is shown only when the friend is offline.
            recentlyOnlineStatusObj.SetActive(!isOnline && wasRecentlyOnline);
        }

        tfOnlineStatus.text = LocalizationManager.Instance.GetLocaleString("friend_online");
        tfRecentlyOnlineStatus.text = FriendsManager.Instance.OnlineTimeRecords.BuildRecentlyOnlineText(friendUserId);

        friendGo.SetActive(true);
        fbSpamGo.SetActive(false);
        fbUserGo.SetActive(false);
        friendOnlineGo.SetActive(isOnline);
        friendOfflineGo.SetActive(!isOnline);
        avatarRoot.SetActive(true);

        bool isChallengable = friendData.friendData.StatusDetails.IsChallengable;
        btChallenge.gameObject.SetActive(isChallengable);
        btChallengeNotChallengeable.gameObject.SetActive(!isChallengable);
        btInvite.gameObject.SetActive(false);

        bool canInteractWithFriend = isInSameDataCenter;
        // Interaction requires the same data center. It also requires either no current room, or
        // that the friend is not already in it.
        canInteractWithFriend = canInteractWithFriend && (!FriendsManager.Instance.Challenges.HasRoom || !FriendsManager.Instance.Challenges.IsUserAlreadyInRoom(friendUserId));

        string avatarRootCategory = SpriteCacheManager.TEMPORARY_CATEGORY;
        string friendFacebookId = friendData.friendData.StatusDetails.FacebookId;

        // Order matters here. The URL is only rebuilt when the stored userId differs from the new
        // key, and the key is updated afterwards. When row A is reused for friend B, "A" differs
        // from "B", so the URL is rebuilt. A later UpdateStatus for B keeps it.
        RefreshAvatarUrl(isInSameDataCenter, friendUserId, friendFacebookId);
        RefreshUserId(isInSameDataCenter, friendUserId, friendFacebookId);

        // The cache may return a sprite straight away. Otherwise the callbacks below update the
        // image later.
        Sprite avatarSprite = SpriteCacheManager.Instance.GetSpriteFromCache(avatarUrl,
                                                                             avatarRootCategory,
                                                                             OnAvatarReceived,
                                                                             OnAvatarFailedReceived);

        // Shows the default avatar until the callback delivers one.
        if (avatarSprite == null)
        {
            avatarImage.sprite = PlayerData.Instance.DefaultAvatarSprite;
        }
        else
        {
            avatarImage.sprite = avatarSprite;
        }

        btChallenge.interactable = canInteractWithFriend;
        // A disabled challenge button shows the "sent" label instead of "challenge".
        tfChallenge.text = canInteractWithFriend ? LocalizationManager.Instance.GetLocaleString("friends_challenge") : LocalizationManager.Instance.GetLocaleString("friends_button_sent");
        tfChallengeNotChallengeable.text = LocalizationManager.Instance.GetLocaleString("friends_not_challengeable");

        // Starts the once-per-second poll in Update for challengeable friends who cannot be
        // interacted with right now.
        if (isChallengable && !canInteractWithFriend)
        {
            updateCanInteractWithFriendTimer = TimeManager.time;
        }

        tfJoin.text = LocalizationManager.Instance.GetLocaleString("friends_join");

        tfUserName.text = friendData.friendData.CoreDetails.DisplayName;
        tfExpStarsValue.text = friendData.friendData.Level.ToString();
        tfRankName.text = PlayerData.Instance.BuildUserRank(friendData.friendData.Level);

        ulong totalWinnings = friendData.friendData.TotalWinnings;
        // Values below 9,999,999 are shown in full with group separators. Larger ones go through
        // the compact formatter with format "F3".
        tfTotalWinning.text = totalWinnings < 9999999u
            ? StringUtils.FormatGroupSeparator(totalWinnings)
            : StringUtils.FormatGroupSeparatorMK(totalWinnings, "F3");
        // The flag sprite is looked up by the friend's country code.
        flagIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(friendData.friendData.CountryCode);

        SetGiftButton();
        bool canSendGift = true;
        // Always enabled here. Dimming only comes from outside callers.
        SetGiftButtonInteractable(canSendGift);
    }

    private void RefreshAvatarUrl(bool isInSameDataCenter, string friendUserId, string friendFacebookId)
    {
        if (isInSameDataCenter)
        {
            if (userId != friendUserId)
            {
                // Same data center: the game's own avatar URL for the user id.
                avatarUrl = UserAvatar.GetAvatarUrl(friendUserId);
            }
        }
        else
        {
            if (userId != friendFacebookId)
            {
                // Otherwise: the Facebook Graph picture for the Facebook id, at size 128.
                avatarUrl = FacebookUtil.GetGraphApiPictureUrl(friendFacebookId, 128);
            }
        }
    }

    private void RefreshUserId(bool isInSameDataCenter, string friendUserId, string friendFacebookId)
    {
        if (isInSameDataCenter)
        {
            userId = friendUserId;
        }
        else
        {
            userId = friendFacebookId;
        }
    }

    void SetGiftButton()
    {
        giftButtonGo.SetActive(true);
    }

    public void SetGiftButtonInteractable(bool interactable)
    {
        giftButtonGo.GetComponent<Button>().interactable = interactable;
        // Multiplying a Color scales all four channels, so a disabled icon becomes (0.5, 0.5, 0.5,
        // 0.5): half as bright and half transparent.
        giftIcon.color = interactable ? Color.white : 0.5f * Color.white;
    }

    public UIFriendData GetUIFriendData()
    {
        return friendData;
    }

    public void UpdateStatus(FriendData updatedFriendData)
    {
        // Swaps in the fresh server data and rebuilds the whole row.
        friendData.friendData = updatedFriendData;
        Setup(friendData);
    }

    void OnAvatarReceived(Sprite avatarSprite, string requestedUrl)
    {
        // Drops replies for a URL this row no longer shows, for example after the row has been
        // reassigned to another friend.
        if (avatarUrl != requestedUrl)
        {
            return;
        }

        avatarFailReceivedAttempts = 0;
        avatarImage.sprite = avatarSprite;
    }

    void OnAvatarFailedReceived(string requestedUrl)
    {
        // Counts every failure for this row. For example, failures 1 to 6 retry and the 7th
        // settles on the default avatar.
        avatarFailReceivedAttempts++;
        if (avatarFailReceivedAttempts >= avatarFailReceivedMaxAttempts)
        {
            avatarImage.sprite = PlayerData.Instance.DefaultAvatarSprite;
            return;
        }

        // Clearing userId makes the next Setup rebuild the URL. The retry requests the current
        // avatarUrl, not requestedUrl, with the same callbacks, so retries chain through this
        // method.
        userId = string.Empty;
        string category = SpriteCacheManager.TEMPORARY_CATEGORY;
        Sprite avatarSprite = SpriteCacheManager.Instance.GetSpriteFromCache(avatarUrl,
                                                                             category,
                                                                             OnAvatarReceived,
                                                                             OnAvatarFailedReceived);

        if (avatarSprite == null)
        {
            avatarImage.sprite = PlayerData.Instance.DefaultAvatarSprite;
        }
        else
        {
            avatarImage.sprite = avatarSprite;
        }
    }

    public void Signal_OnSendGiftRelease()
    {
        uiManager.Show<UIComingSoonPopup>();
    }

    public void TriggerGiftSentFx()
    {
    }

    public void Signal_OnClickRelease()
    {
        TEST_UIFriendDetails.OnFriendClick(friendData.friendData.CoreDetails.Id);
    }

    public void Signal_OnChallengeRelease()
    {
        // Sends the analytics event before Challenge, so its flag reflects whether a room existed
        // beforehand.
        GolfAnalytics.Instance.OnInviteSentFromFriendsScroller(!FriendsManager.Instance.Challenges.HasRoom);       
        FriendsManager.Instance.Challenges.Challenge(friendData.friendData.CoreDetails.Id);
        uiManager.Show<UIRoomPage>();
    }

    public void Signal_OnNotChallengeableRelease()
    {
        UIManager.Instance.Get<UIFeedbackMessage>().Setup("friend_not_challengeable_descr", true);
        UIManager.Instance.Show<UIFeedbackMessage>();
    }

    public void Signal_OnInviteRelease()
    {
        GolfFacebook.Instance.InviteFriends();
    }

    private void Update()
    {
        // Once armed, the check runs once more than a second has passed, then re-arms from the
        // current time.
        if (updateCanInteractWithFriendTimer > 0f && (TimeManager.time-updateCanInteractWithFriendTimer) > 1f)
        {
            updateCanInteractWithFriendTimer = TimeManager.time;

            if (friendData.friendData.StatusDetails.IsInSameDataCenter)
            {
            }
        }
    }
}
