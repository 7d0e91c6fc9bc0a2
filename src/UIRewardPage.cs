/*
 * Shows the end-of-match reward screen. When the page starts to show, it reads the last match
 * results from GameManager, sets up the header, tier logo and mode icon, and starts a coroutine.
 * That coroutine reveals the win banner, then the ranking rows one at a time, then gold, xp,
 * level-up popups and the timed box, and only then enables the back and play-again buttons. Avatar
 * sprites come from a sprite cache and are kept in a dictionary keyed by the URL's hash code,
 * which the async callbacks update. While RewardAnimationRef is non-null, back-button and
 * stopwatch clicks do nothing, and a later rush ranking redraw is delayed by one second.
 */
using Logic;
using DALTETEC.Core;
using DALTETEC.Game;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serves as the chat page for its own chat panel (it passes itself to chatPanel.Init) and shows
/// received game chat beside the matching ranking row.
/// </summary>
public class UIRewardPage : UIPage, IChatPage
{
    #region Inspector Variables
    /// <summary>
    /// One row per ranked player, indexed by rank position, so it must hold at least Ranks.Count
    /// entries. Rows left over after the ranked players can show players who left.
    /// </summary>
    [SerializeField] private UIRewardInfo[] OthersRanks;
    [SerializeField] private GameObject TierLogoObj;
    [SerializeField] private GameObject TierModeObj;
    [SerializeField] private GameObject XpReward;
    [SerializeField] private GameObject BoxReward;
    [SerializeField] private GameObject BoxFull;
    [SerializeField] private GameObject GoldReward;
    [SerializeField] private GameObject YouWin;
    [SerializeField] private GameObject BtBack;
    [SerializeField] private GameObject BtPlayAgain;

    [SerializeField] private Text GamePlayModeText;
    [SerializeField] private Text BtPlayAgainText;

    [SerializeField] private Image TierLogo;
    [SerializeField] private Image RushModeIcon;
    [SerializeField] private Image StandardModeIcon;

    [SerializeField] private Text XpText;
    [SerializeField] private Text GoldText;

    [SerializeField] private Image BoxIcon;
    [SerializeField] private Text BoxText;
    [SerializeField] private Text BoxFullText;
    [SerializeField] private Text WinText;

    [SerializeField] private UIChatMenu ChatButton = null;
    [SerializeField] private UIChatPanel chatPanel = null;
    [SerializeField] private Text TfChat;
    #endregion

    #region Properties
    /// <summary>
    /// Re-read from GameManager on show, in SetTierLogo, in SetGamePlayTipe and in UpdateRushRank.
    /// Only some readers check it for null.
    /// </summary>
    private MatchResultsData LastMatchResults;
    private int xpBeforeReward;
    /// <summary>
    /// True only for rank 1. The win banner uses WonGame, which can also cover ranks 2 and 3.
    /// </summary>
    private bool won = false;

    /// <summary>
    /// Holds a value while RewardAnimation runs, and the coroutine clears it as its last step.
    /// OnBackButton, OnRankStopwatchClicked and UpdateRushRank read it to tell whether the
    /// animation is still playing.
    /// </summary>
    private Coroutine RewardAnimationRef;
    private UIHeader uiHeader;

    /// <summary>
    /// Keyed by string.GetHashCode of the avatar URL, so every lookup must hash the same URL
    /// string. It is cleared at the start of each reward animation.
    /// </summary>
    private Dictionary<int, Sprite> avatarsDictionary = new Dictionary<int, Sprite>();
    #endregion

    #region Setup
    /// <summary>
    /// Runs the reward sequence in a fixed order, with pauses: banner 0.8s, each row 0.15s, gold
    /// 1.5s, xp 1.5s, one popup per level, box 1.5s. Buttons and chat stay hidden until the end, so
    /// the player cannot leave mid-sequence.
    /// </summary>
    private IEnumerator RewardAnimation()
    {
        UIManager.Instance.Hide<UIFooter>();
        avatarsDictionary.Clear();
        //Set Texts
        XpText.text = "+" + LastMatchResults.XpEarned + "xp";
        GoldText.text = "+" + StringUtils.FormatGroupSeparator(LastMatchResults.Winnings);

        //Disable Buttons
        BtBack.SetActive(false);
        BtPlayAgain.SetActive(false);
        TierLogoObj.SetActive(false);
        TierModeObj.SetActive(false);
        ChatButton.gameObject.SetActive(false);

        //Hide Menus
        XpReward.SetActive(false);
        BoxReward.SetActive(false);
        BoxFull.SetActive(false);
        GoldReward.SetActive(false);
        YouWin.SetActive(false);

        // A positive BoxEarned is a box id whose category picks the icon and label. Zero and -1
        // show no box, and values below -1 show the slots-full panel later.
        if (LastMatchResults.BoxEarned > 0)
        {
            TimedBoxConfig tmp = ConfigurationManager.Instance.BoxesConfigHandler.GetTimedBoxConfig(LastMatchResults.BoxEarned);
            // The tutorial category reuses the common box icon. Any other category leaves the icon
            // and text as they were from the previous setup.
            switch (tmp.Category)
            {
                case BoxCategory.tutorial:
                    BoxIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_BoxTimedCommon");
                    BoxText.text = LocalizationManager.Instance.GetLocaleString("timed_bag_tutorial");
                    break;
                case BoxCategory.timedCommon:
                    BoxIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_BoxTimedCommon");
                    BoxText.text = LocalizationManager.Instance.GetLocaleString("timed_bag_timedcommon");
                    break;
                case BoxCategory.timedPremium:
                    BoxIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_BoxTimedPremium");
                    BoxText.text = LocalizationManager.Instance.GetLocaleString("timed_bag_timedpremium");
                    break;
                case BoxCategory.timedVip:
                    BoxIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_BoxTimedVip");
                    BoxText.text = LocalizationManager.Instance.GetLocaleString("timed_bag_timedvip");
                    break;
                default:
                    break;
            }
        }


        //Set others cells
        for (int i = 0; i < OthersRanks.Length; i++)
        {
            // Hides every row first, so rows past the ranked players stay hidden unless the
            // left-player pass fills them.
            OthersRanks[i].gameObject.SetActive(false);
        }

        //Set Won
        if (LastMatchResults.WonGame)
        {
            // Ranks other than 1 to 3 leave WinText unchanged while the banner is still shown.
            switch (LastMatchResults.PlayerRank)
            {
                case 1:
                    WinText.text = LocalizationManager.Instance.GetLocaleString("ingame_you_win");
                    break;
                case 2:
                    WinText.text = LocalizationManager.Instance.GetLocaleString("ingame_you_win_2");
                    break;
                case 3:
                    WinText.text = LocalizationManager.Instance.GetLocaleString("ingame_you_win_3");
                    break;
                default:
                    break;
            }

            YouWin.SetActive(true);
            yield return new WaitForSeconds(0.8f);
        }

        //Show Others
        TierLogoObj.SetActive(true);
        TierModeObj.SetActive(true);
        // Ranks must hold at least one entry, because the first score is read before the loop. It
        // seeds the tie tracking.
        int processingPointsValue = LastMatchResults.Ranks[0].score;
        int positionCounter = 0;
        int ranksCount = LastMatchResults.Ranks.Count;
        for (int i = 0; i < ranksCount; i++)
        {
            //Get rank data
            PlayerInRankData rankData = LastMatchResults.Ranks[i];
            UIRewardInfo rewInfo = OthersRanks[i];

            string cacheCat = SpriteCacheManager.TEMPORARY_CATEGORY;
            string avatarUrl = string.Empty;
            // Guests, or players without a long id, get the default avatar URL stored in the
            // permanent cache category. Everyone else gets their own small avatar in the temporary
            // category.
            if (rankData.Player.PlayerDisplayName.StartsWith("Guest_") || string.IsNullOrEmpty(rankData.Player.longUserId))
            {
                avatarUrl = UserAvatar.GetDefaultAvatarUrl();
                cacheCat = SpriteCacheManager.PERMANENT_CATEGORY;
            }
            else
            {
                avatarUrl = UserAvatar.GetAvatarUrl(rankData.Player.longUserId, UserAvatar.SizeTier.Small);
            }

            // When the cache has no sprite ready, the default avatar is shown until
            // OnAvatarReceived swaps in the downloaded one.
            Sprite avatarSprite = SpriteCacheManager.Instance.GetSpriteFromCache(avatarUrl, cacheCat, OnAvatarReceived, OnAvatarFailedReceived);
            if (!avatarSprite)
            {
                avatarSprite = PlayerData.Instance.DefaultAvatarSprite;
            }

            // An entry is added only when missing, so rows sharing a URL, such as several guests
            // on the default avatar, add just one entry.
            if (!avatarsDictionary.ContainsKey(avatarUrl.GetHashCode()))
            {
                avatarsDictionary.Add(avatarUrl.GetHashCode(), avatarSprite);
            }

            //Setup cells
            string strNick = rankData.Player == null ? "Test " + UnityEngine.Random.Range(0, 2345) : rankData.Player.Nickname;
            // The local player's row uses the profile display name instead of the match nickname
            // and is flagged as the player's own.
            if (rankData.Player == GameManager.Instance.ThePlayer)
            {
                rewInfo.Setup(1 + i, PlayerData.Instance.CoreDetails.DisplayName, rankData, avatarSprite, true);
            }
            else
            {
                rewInfo.Setup(1 + i, strNick, rankData, avatarSprite, false);
            }

            OthersRanks[i].gameObject.SetActive(true);

            // Marks runs of equal scores with stopwatch numbers. For example, with scores 10, 8,
            // 8, 8, 5: at i=1 the score changes, so the counter resets to 0. At i=2 it matches, so
            // row 1 gets stopwatch 1 and row 2 gets 2. At i=3 row 3 gets 3. At i=4 the score
            // changes and the counter resets.
            if (i > 0)
            {
                int newProcessingPointsValue = rankData.score;
                if (newProcessingPointsValue != processingPointsValue)
                {
                    processingPointsValue = newProcessingPointsValue;
                    positionCounter = 0;
                }
                else
                {
                    if (positionCounter == 0)
                    {
                        UIRewardInfo prevPoints = OthersRanks[i - 1];
                        prevPoints.SetStopwatch(1);
                        positionCounter++;
                    }

                    positionCounter++;
                    rewInfo.SetStopwatch(positionCounter);
                }
            }

            rewInfo.PlayAnim();
            GameAudioManager.Instance.PlaySound("menu_rew_players");
            yield return new WaitForSeconds(0.15f);
        }

        // Players who left are listed after the ranked rows, but only when spare rows exist. The
        // index is clamped to the last row, so with 6 rows, 4 ranked and 3 left, the indexes are
        // 4, 5, 5 and the third leaver overwrites the second.
        List<PlayerLeftInfo> leftPlayer = GameManager.Instance.PlayerThatHaveLeft;
        if (ranksCount < OthersRanks.Length && leftPlayer.Count > 0)
        {
            for (int i = 0; i < leftPlayer.Count; i++)
            {
                int index = Mathf.Min(i + ranksCount, OthersRanks.Length - 1);
                var rankItem = OthersRanks[index];
                rankItem.SetupAsLeft((index + 1), leftPlayer[i].displayName);

                OthersRanks[index].gameObject.SetActive(true);
            }
        }

        //Gold
        if (LastMatchResults.Winnings > 0)
        {
            // The old total is captured before AddSoftCurrency, so the feedback popup can animate
            // from the previous balance up by the amount.
            int startTotal = (int)PlayerData.Instance.CurrenciesData.SoftCurrency;
            int amount = LastMatchResults.Winnings;
            PlayerData.Instance.CurrenciesData.AddSoftCurrency(amount);

            GoldReward.SetActive(true);
            UICurrencyFeedback feedbackPopup = UIManager.Instance.Show<UICurrencyFeedback>();
            feedbackPopup.AddCurrency(startTotal, amount, UICurrency.CurrencyTypes.Soft, GoldReward.transform.position);
            GameAudioManager.Instance.PlaySound("collect_coins");
            yield return new WaitForSeconds(1.5f);
        }

        // Hidden whether or not it was shown, so gold never stays on screen while xp is shown.
        GoldReward.SetActive(false);
        //Xp
        if (LastMatchResults.XpEarned > 0)
        {
            XpReward.SetActive(true);
            GameAudioManager.Instance.PlaySound("menu_rew_xp");
            yield return new WaitForSeconds(1.5f);
        }

        // Shows one popup per level gained and waits a frame at a time while a popup is open. For
        // example, with PrevLevel 3 and NewLevel 5: the popup for level 4 is shown, then the one
        // for 5 once it closes, and the loop ends when levelValue is 5 and no popup is active.
        if (LastMatchResults.IsLevellingUp)
        {
            int levelValue = LastMatchResults.PrevLevel;
            GolfPromotions.Instance.TriggerLevelUpPromotionEvents();
            while (levelValue < LastMatchResults.NewLevel || UIManager.Instance.IsActiveInScene<UILevelUpPopup>())
            {            
                if (!UIManager.Instance.IsActiveInScene<UILevelUpPopup>())
                {
                    UILevelUpPopup levelUp = UIManager.Instance.Show<UILevelUpPopup>();
                    levelUp.SetupReward(levelValue + 1);
                    levelValue++;
                }
            
                yield return null;
            }
        }

        //Timed Box
        if (LastMatchResults.BoxEarned > 0)
        {
            BoxReward.SetActive(true);
            GameAudioManager.Instance.PlaySound("menu_rew_chest_arr");
            yield return new WaitForSeconds(1.5f);
        }
        else if (LastMatchResults.BoxEarned < -1)
        {
            BoxFullText.text = LocalizationManager.Instance.GetLocaleString("bags_slots_full");
            BoxFull.SetActive(true);
            yield return new WaitForSeconds(1.5f);
        }

        // Runs whether or not a box was earned.
        TimedBoxTutorial.OnRewardBoxReceived();

        yield return null;

        BtBack.SetActive(true);
        // Play again is offered only when the player is not in a challenge room.
        BtPlayAgain.SetActive(!FriendsManager.Instance.Challenges.HasRoom);
        ChatButton.gameObject.SetActive(true);

        // Clearing the reference unlocks the back button and stopwatch clicks, and removes the
        // one-second delay for rush rank redraws.
        RewardAnimationRef = null;
    }

    /// <summary>
    /// Stores the downloaded sprite, then finds the first ranked player whose small avatar URL
    /// hashes to the same value and updates only that row, stopping after the first match.
    /// </summary>
    private void OnAvatarReceived(Sprite avatar, string url)
    {
        int urlHash = url.GetHashCode();
        if (avatarsDictionary.ContainsKey(urlHash))
        {
            avatarsDictionary[urlHash] = avatar;
        }
        else
        {
            avatarsDictionary.Add(urlHash, avatar);
        }

        int ranksCount = LastMatchResults.Ranks.Count;
        for (int i = 0; i < ranksCount; i++)
        {
            PlayerInRankData rankData = LastMatchResults.Ranks[i];
            string avatarUrl = UserAvatar.GetAvatarUrl(rankData.Player.longUserId, UserAvatar.SizeTier.Small);
            if (avatarUrl.GetHashCode() == urlHash)
            {
                UIRewardInfo rewInfo = OthersRanks[i];
                rewInfo.UpdateSprite(avatarsDictionary[urlHash]);
                break;
            }
        }
    }

    /// <summary>
    /// Records the default avatar under the failed URL's hash. No row is refreshed here;
    /// UpdateRankItems reads the entry later.
    /// </summary>
    private void OnAvatarFailedReceived(string requestedUrl)
    {
        if (avatarsDictionary.ContainsKey(requestedUrl.GetHashCode()))
        {
            avatarsDictionary[requestedUrl.GetHashCode()] = PlayerData.Instance.DefaultAvatarSprite;
        }
        else
        {
            avatarsDictionary.Add(requestedUrl.GetHashCode(), PlayerData.Instance.DefaultAvatarSprite);
        }
    }

    /// <summary>
    /// Loads the match results and sets up the header and visuals before starting the reward
    /// coroutine. It then attaches the stopwatch and chat handlers, which InvokeHideEnd removes.
    /// </summary>
    override protected void InvokeShowStart()
    {
        base.InvokeShowStart();

        OnGetUserInfo.SendPlayerInfoRequest();
        UIManager.Instance.Show<UIHeader>();
        //Init variables
        LastMatchResults = GameManager.Instance.LastMatchResults;
        if (LastMatchResults != null)
        {
            won = LastMatchResults.PlayerRank == 1;
        }

        xpBeforeReward = PlayerData.Instance.ActivityDetails.Xp;

        BtPlayAgainText.text = LocalizationManager.Instance.GetLocaleString("reward_play_again");
        TfChat.text = LocalizationManager.Instance.GetLocaleString("menu_chat");

        // The header is looked up once and cached for later shows and for the shop redirect.
        if (uiHeader == null)
        {
            uiHeader = UIManager.Instance.Get<UIHeader>();
        }

        uiHeader.SetupLayout(UIHeader.Layout.ShowPageName);
        GameManager.GameplayTypes _GamePlayType = GameManager.Instance.SelectedGameplayType;
        // Gameplay types other than rush and standard leave the header description unchanged.
        if (_GamePlayType == GameManager.GameplayTypes.rush)
        {
            uiHeader.SetPageDescriptionText(LocalizationManager.Instance.GetLocaleString("game_mode_title_rush"));
        }
        else if (_GamePlayType == GameManager.GameplayTypes.standard)
        {
            uiHeader.SetPageDescriptionText(LocalizationManager.Instance.GetLocaleString("game_mode_title_standard"));
        }
        // Currency buttons stay disabled while this page is up and are re-enabled in
        // InvokeHideEnd.
        uiHeader.EnableCurrencyButtons(false);

        //Setup Visuals
        SetTierLogo();
        SetGamePlayTipe();

        //Start animations
        RewardAnimationRef = StartCoroutine(RewardAnimation());

        // Each show adds one handler per row, and each hide removes it. Showing twice without
        // hiding in between would attach duplicates.
        for (int i = 0; i < OthersRanks.Length; i++)
        {
            OthersRanks[i].OnStopWatchClick += OnRankStopwatchClicked;
        }

        // Subscribe to chat received events
        ChatManager.Instance.OnGameChatMessageReceived += OnChatMessageReceived;
        chatPanel.Init(this);
        // Clears chat bubbles left from an earlier showing.
        foreach (var otherRank in OthersRanks)
        {
            otherRank.ClearChat();
        }

        if (won)
        {
            // Passes the new level when the match caused a level up, otherwise the current level.
            FacebookInviteLogin.Instance.OnMatchWon(GameManager.Instance.LastMatchResults.IsLevellingUp ? GameManager.Instance.LastMatchResults.NewLevel : PlayerData.Instance.ActivityDetails.Level);
        }
    }

    override protected void InvokeShowEnd()
    {
        base.InvokeShowEnd();
    }

    /// <summary>
    /// Undoes the subscriptions made in InvokeShowStart and restores the header's currency buttons
    /// before the base hide completes.
    /// </summary>
    override protected void InvokeHideEnd()
    {
        for (int i = 0; i < OthersRanks.Length; i++)
        {
            OthersRanks[i].OnStopWatchClick -= OnRankStopwatchClicked;
        }

        // Unsubscribe from chat received events
        ChatManager.Instance.OnGameChatMessageReceived -= OnChatMessageReceived;

        uiHeader.EnableCurrencyButtons(true);

        base.InvokeHideEnd();
    }
    #endregion

    #region Visual Methods
    /// <summary>
    /// Uses a downloaded logo when the tier names a non-empty package, otherwise an internal sprite
    /// from the sprite database, then resizes the image to the sprite.
    /// </summary>
    private void SetTierLogo()
    {
        LastMatchResults = GameManager.Instance.LastMatchResults;
        if (LastMatchResults != null)
        {
            TierConfig cfg = LastMatchResults.TierCfg;
            if (cfg.PackageName != string.Empty)
            {
                TierLogo.sprite = TierImagesDownloadsManager.Get().GetLogoSprite(cfg.PackageName);
            }
            else
            {
                TierLogo.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(cfg.InternalTierLogoSpriteName);
            }
            TierLogo.SetNativeSize();
        }
    }

    /// <summary>
    /// Switches the mode icon and label to match the match's gameplay type. Any other type leaves
    /// the icons as they were.
    /// </summary>
    private void SetGamePlayTipe()
    {
        LastMatchResults = GameManager.Instance.LastMatchResults;
        if (LastMatchResults == null)
        {
            return;
        }

        if (LastMatchResults.GamePlayType == GameManager.GameplayTypes.rush)
        {
            RushModeIcon.gameObject.SetActive(true);
            StandardModeIcon.gameObject.SetActive(false);
            GamePlayModeText.text = LocalizationManager.Instance.GetLocaleString("game_mode_title_rush");
        }

        if (LastMatchResults.GamePlayType == GameManager.GameplayTypes.standard)
        {
            RushModeIcon.gameObject.SetActive(false);
            StandardModeIcon.gameObject.SetActive(true);
            GamePlayModeText.text = LocalizationManager.Instance.GetLocaleString("game_mode_title_standard");
        }
    }

    #endregion

    #region Events

    /// <summary>
    /// Quits without checking whether the reward animation has finished.
    /// </summary>
    public void Signal_OnBtExitRelease()
    {
        GameManager.Instance.QuitGame();
    }

    /// <summary>
    /// Back is ignored until the reward animation has finished and UI input is enabled.
    /// </summary>
    public override void OnBackButton()
    {
        if (RewardAnimationRef == null && UIManager.InputsEnabled)
        {
            GameManager.Instance.QuitGame();
        }
    }

    /// <summary>
    /// Outside a challenge room, the player must afford the tier fee or is sent to the soft
    /// currency shop section. Otherwise it leaves for a rematch, queues for the selected tier and
    /// shows matchmaking.
    /// </summary>
    public void Signal_OnBtPlayAgainClick()
    {
        if (!FriendsManager.Instance.Challenges.HasRoom && !PlayerData.Instance.CurrenciesData.CanAfford(CostData.CurrencyTypes.SoftCurrency, LastMatchResults.TierCfg.Fee))
        {
            uiHeader.GoToShopSection(CostData.CurrencyTypes.SoftCurrency.ToString());
        }
        else
        {
            GameManager.Instance.QuitGameForRematch();
            OnEnterGameQueue.Send(GameManager.Instance.CurrentSelectedTierId);
            UIManager.Instance.Show<UIMatchmaking>();
        }
    }

    /// <summary>
    /// Every footer button quits the game; the index is not used.
    /// </summary>
    public void OnFooterButtonClicked(int buttonIndex)
    {
        GameManager.Instance.QuitGame();
    }

    public void OnChatPanelClosed()
    {
        ChatButton.OnChatHideClick();
    }

    public void SendChat(ChatManager.ChatIDs messageId, ChatManager.ChatCategories messageCategory)
    {
        ChatManager.Instance.Log("SendChat messageId: " + messageId + " messageCategory: " + messageCategory);
        ChatManager.Instance.SendGameChat(messageId, messageCategory);
    }

    /// <summary>
    /// Standard mode maps to the classic chat category; every other gameplay type maps to rush.
    /// </summary>
    public ChatManager.ChatCategories GetDefaultChatCategory()
    {
        return GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.standard ? ChatManager.ChatCategories.chat_classic : ChatManager.ChatCategories.chat_rush;
    }

    /// <summary>
    /// The sender id is parsed to an int, and a failed parse leaves 0. The id's index in Ranks
    /// matches the row index, because rows were filled in rank order.
    /// </summary>
    private void OnChatMessageReceived(ChatManager.ChatMessageInfo messageInfo)
    {
        ChatManager.Instance.Log("OnChatMessageReceived: playerId: " + messageInfo.userId + " messageId: " + messageInfo.messageId + " messageCategory: " + messageInfo.messageCategory);

        // We need to find out whose chat this was and display it near their avatar
        int userId;
        int.TryParse(messageInfo.userId, out userId);
        int playerIndex = LastMatchResults.Ranks.FindIndex(o => (long)o.Player.ID == userId);
        if (playerIndex >= 0 && playerIndex < OthersRanks.Length)
        {
            OthersRanks[playerIndex].SetChatMessage(messageInfo.messageId);
        }
    }

    /// <summary>
    /// Forwards to the same handler used for live chat events.
    /// </summary>
    public void OnChatMessageReceivedPlaying(ChatManager.ChatMessageInfo messageInfo)
    {
        OnChatMessageReceived(messageInfo);
    }

    /// <summary>
    /// Ignored while the animation runs. Otherwise it toggles the points display on every row whose
    /// score equals the clicked one, which is the tied group the stopwatch numbers mark.
    /// </summary>
    private void OnRankStopwatchClicked(int stopwatchScore)
    {
        if (RewardAnimationRef != null)
            return;

        for (int i = 0; i < OthersRanks.Length; i++)
        {
            if (OthersRanks[i] != null && OthersRanks[i].CurrentScore == stopwatchScore)
            {
                OthersRanks[i].TogglePoints();
            }
        }
    }
    #endregion

    #region Promotions

    /// <summary>
    /// Reports a tier win only for rank 1 and only when the promotions instance exists.
    /// </summary>
    private void TriggerEndMatchPromotionEvents()
    {
        if (GolfTierPromotions.Instance != null && won)
        {
            GolfTierPromotions.Instance.OnMatchWon(GameManager.Instance.LastMatchResults.TierCfg.ID);
        }
    }
    #endregion


    #region "Rush Delayed Ranking"

    /// <summary>
    /// Re-reads the results and redraws the rows. If the reward animation is still running, it
    /// waits one second first; otherwise the delay is zero.
    /// </summary>
    public void UpdateRushRank()
    {

        LastMatchResults = LastMatchResults = GameManager.Instance.LastMatchResults;

        if (RewardAnimationRef == null)
        {
            StartCoroutine(UpdateRushRankAnimation(0f));
        }
        else
        {
            StartCoroutine(UpdateRushRankAnimation(1f));
        }
    }

    private IEnumerator UpdateRushRankAnimation(float delay)
    {

        yield return new WaitForSeconds(delay);
        UpdateRankItems();
    }

    /// <summary>
    /// Redraws the rows the same way as the reward animation, but without staggering, sounds or row
    /// animations. Sprites come from avatarsDictionary, and the tie stopwatches are recomputed.
    /// </summary>
    private void UpdateRankItems()
    {

        //Show Others
        int processingPointsValue = LastMatchResults.Ranks[0].score;
        int positionCounter = 0;
        int ranksCount = LastMatchResults.Ranks.Count;
        for (int i = 0; i < ranksCount; i++)
        {
            //Get rank data
            PlayerInRankData rankData = LastMatchResults.Ranks[i];
            UIRewardInfo rewInfo = OthersRanks[i];

            string avatarUrl = UserAvatar.GetAvatarUrl(rankData.Player.longUserId, UserAvatar.SizeTier.Small);

            //Setup cells
            string strNick = rankData.Player == null ? "Test " + UnityEngine.Random.Range(0, 2345) : rankData.Player.Nickname;

            // Only the Guest_ prefix picks the default avatar URL here, so that this row's
            // dictionary key matches the one used when rows were first drawn.
            if (rankData.Player.PlayerDisplayName.StartsWith("Guest_"))
            {
                avatarUrl = UserAvatar.GetDefaultAvatarUrl();
            }

            // The default sprite is added only when no entry exists, so an avatar already
            // downloaded by OnAvatarReceived is kept.
            if (!avatarsDictionary.ContainsKey(avatarUrl.GetHashCode()))
            {
                avatarsDictionary.Add(avatarUrl.GetHashCode(), PlayerData.Instance.DefaultAvatarSprite);
            }

            if (rankData.Player == GameManager.Instance.ThePlayer)
            {
                rewInfo.Setup(1 + i, PlayerData.Instance.CoreDetails.DisplayName, rankData, avatarsDictionary[avatarUrl.GetHashCode()], true);
            }
            else
            {
                rewInfo.Setup(1 + i, strNick, rankData, avatarsDictionary[avatarUrl.GetHashCode()], false);
            }

            OthersRanks[i].gameObject.SetActive(true);

            // Same tie numbering as in RewardAnimation. For example, scores 7, 7 give row 0
            // stopwatch 1 and row 1 stopwatch 2.
            if (i > 0)
            {
                int newProcessingPointsValue = rankData.score;
                if (newProcessingPointsValue != processingPointsValue)
                {
                    processingPointsValue = newProcessingPointsValue;
                    positionCounter = 0;
                }
                else
                {
                    if (positionCounter == 0)
                    {
                        UIRewardInfo prevPoints = OthersRanks[i - 1];
                        prevPoints.SetStopwatch(1);
                        positionCounter++;
                    }

                    positionCounter++;
                    rewInfo.SetStopwatch(positionCounter);
                }
            }
        }

        // Re-adds left players after the ranked rows, with the same clamp to the last row as in
        // RewardAnimation.
        List<PlayerLeftInfo> leftPlayer = GameManager.Instance.PlayerThatHaveLeft;
        if (ranksCount < OthersRanks.Length && leftPlayer.Count > 0)
        {
            for (int i = 0; i < leftPlayer.Count; i++)
            {
                int index = Mathf.Min(i + ranksCount, OthersRanks.Length - 1);
                var rankItem = OthersRanks[index];
                rankItem.SetupAsLeft((index + 1), leftPlayer[i].displayName);

                OthersRanks[index].gameObject.SetActive(true);
            }
        }
    }

    #endregion

}
