/*
 * Friends page: without a Facebook login it shows a login panel, otherwise a list of friend rows
 * filtered by the search text. The list is virtualized: a fixed pool of row objects (rows fitting
 * on screen plus scrollerPlus above and below) is filled by the FillScroller coroutine, and
 * Signal_OnActualItemChanged recycles pool rows from one end to the other as the current index
 * moves. InvokeShowStart measures the scroller once, saves the temporary sprite cache size and
 * starts a fill; every search text change stops the running fill and starts a new one. OnDisable
 * puts the saved cache size back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class UISocialPage : UIPage
{
    [Header("Social Page")]
    [SerializeField]
    private GameObject SearchGo;
    [SerializeField]
    private Text TfSearch;
    [SerializeField]
    private GameObject ClearInputSearch;
    [SerializeField]
    private GameObject FocusOnSearchGo;
    [SerializeField]
    private Button BtGiveFocusToInputSearch;
    [SerializeField]
    private InputField SearchInputField;
    [SerializeField]
    private GameObject ScrollSection;
    [SerializeField]
    private GameObject LoadingFillScroller;
    [SerializeField]
    private ParticleSystem ChallengeSentFxPrefab;
    [SerializeField]
    private GameObject FriendItemPrefab;
    [SerializeField]
    private GameObject BackButton;
    [Header("Login Page")]
    [SerializeField]
    private GameObject loginGo;
    [SerializeField]
    private Text tfTitle;
    [SerializeField]
    private Text tfSubTitle;
    [SerializeField]
    private Text tfDescr1;
    [SerializeField]
    private Text tfDescr1b;
    [SerializeField]
    private Text tfDescr2;
    [SerializeField]
    private Text tfDescr3;
    [SerializeField]
    private Text tfLoginFacebookBtnLabel;
    [SerializeField]
    private Text tfLoginFacebookDescrBtnLabel;
    /// <summary>
    /// Number of extra pooled rows kept beyond each edge of the visible area.
    /// </summary>
    private int scrollerPlus = 5;
    private UIManager uiManager;
    private UIFooter footer;
    private UIHeader header;
    private UISharedBackground backGround;
    private bool isSetupped;
    private string searchStr;
    private bool searchStrSetToDefault;
    private Transform scrollerContentTransform;
    private ScrollerController scrollerController;
    /// <summary>
    /// The controller's own setting, saved so it can be put back after a fill turns it off.
    /// </summary>
    private bool disactivateItemsOutOfScroll;
    /// <summary>
    /// Whole number of rows that fit in the scroller's height, measured once on first show.
    /// </summary>
    private float howManyItemsOnScreen;
    /// <summary>
    /// Static, so the scroll position survives the page being rebuilt; written by
    /// SaveScrollerActualItemIdx and read when a fill finishes.
    /// </summary>
    public static int ScrollerActualItemIdx = -1;
    /// <summary>
    /// PlayerPrefs key, after the player's id, of the invited Facebook friends not yet rewarded.
    /// </summary>
    public const string FB_INVITED_IDS_PP = "_fb_invited_ids";
    /// <summary>
    /// Pool size, howManyItemsOnScreen plus twice scrollerPlus; -1 until the first fill.
    /// </summary>
    private int howManyItemsOnScroller = -1;
    /// <summary>
    /// Index last handled by Signal_OnActualItemChanged; -1 makes the next change lay out the whole
    /// pool.
    /// </summary>
    private int prevActualItemIdx = -1;
    private bool fillingScroller;
    private Coroutine fillScrollerCoroutine;
    private List<UIFriendData> scrollerEntries;
    /// <summary>
    /// Temporary sprite cache size in force when the page was shown, put back on disable.
    /// </summary>
    private int spriteCacheSize;

    private void Reset()
    {
        // Unity editor Reset: TfSearch and SearchInputField both come from the same child object.
        this.TfSearch = base.transform.Find("anim/content/root/InputSearch/TfSearch").GetComponent<Text>();
        this.SearchInputField = base.transform.Find("anim/content/root/InputSearch/TfSearch").GetComponent<InputField>();
        this.ClearInputSearch = base.transform.Find("anim/content/root/InputSearch/ClearInputSearch").gameObject;
        this.FocusOnSearchGo = base.transform.Find("anim/content/root/InputSearch/FocusOnSearchGo").gameObject;
        this.BtGiveFocusToInputSearch = base.transform.Find("anim/content/root/InputSearch/BtGiveFocusToInputSearch").GetComponent<Button>();
        this.ScrollSection = base.transform.Find("anim/content/root/ScrollSection").gameObject;
        this.LoadingFillScroller = base.transform.Find("anim/content/root/ScrollSection/ImgLoading").gameObject;
        return;
    }

    protected override void Update()
    {
        base.Update();
        // Polls the field each frame, so typing refills the list even without the input callbacks.
        if (this.SearchInputField.text.Trim() != this.searchStr)
        {
            this.Signal_OnInputFieldChangeText(this.SearchInputField.text);
        }
        this.ClearInputSearch.SetActive(this.searchStr != string.Empty);
        // TfSearch shows the localized search hint only while the field is unfocused; the
        // searchStrSetToDefault flag makes each swap happen once per focus change.
        if (this.SearchInputField.isFocused)
        {
            if (this.searchStrSetToDefault)
            {
                this.TfSearch.text = string.Empty;
                this.searchStrSetToDefault = false;
                this.FocusOnSearchGo.SetActive(true);
                this.BtGiveFocusToInputSearch.gameObject.SetActive(false);
            }
        }
        else
        {
            if (!this.searchStrSetToDefault)
            {
                this.TfSearch.text = LocalizationManager.Instance.GetLocaleString("friends_search");
                this.searchStrSetToDefault = true;
                this.FocusOnSearchGo.SetActive(false);
                this.BtGiveFocusToInputSearch.gameObject.SetActive(true);
            }
        }
        if (!this.fillingScroller)
        {
            if (this.LoadingFillScroller.activeInHierarchy)
            {
                this.LoadingFillScroller.SetActive(false);
            }
        }
        else
        {
            if (!this.LoadingFillScroller.activeInHierarchy)
            {
                this.LoadingFillScroller.SetActive(true);
            }
            // Spins the loading icon 150 degrees per second on the game's master time source while
            // a fill runs.
            this.LoadingFillScroller.transform.Rotate(Vector3.back, 150f * TimeManager.Instance.MasterSource.DeltaTime, Space.Self);
        }
        return;
    }

    private void OnDisable()
    {
        // isSetupped only becomes true after a logged-in show, which is also when spriteCacheSize
        // gets read.
        if (this.isSetupped)
        {
            SpriteCacheManager.Instance.SetCacheSize(SpriteCacheManager.TEMPORARY_CATEGORY, this.spriteCacheSize);
        }
        return;
    }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        this.uiManager = UIManager.Instance;
        // Reuses header and footer if still active, otherwise asks the UI manager to show them.
        if (this.footer == null || !this.footer.gameObject.activeInHierarchy)
        {
            this.footer = this.uiManager.Show<UIFooter>();
        }
        if (this.header == null || !this.header.gameObject.activeInHierarchy)
        {
            this.header = this.uiManager.Show<UIHeader>();
        }
        if (this.backGround == null)
        {
            this.backGround = UIManager.Instance.Get<UISharedBackground>();
        }
        this.backGround.SkipAnimation = true;
        this.uiManager.Show<UISharedBackground>();
        this.footer.SelectButton(FooterButtonIds.SOCIAL);
        this.header.SetupLayout(UIHeader.Layout.ShowPageName);
        this.header.SetPageDescriptionText(LocalizationManager.Instance.GetLocaleString("menu_friends"));
        this.TfSearch.text = LocalizationManager.Instance.GetLocaleString("friends_search");
        this.searchStrSetToDefault = true;
        this.searchStr = string.Empty;
        this.SearchInputField.text = string.Empty;
        this.tfTitle.text = LocalizationManager.Instance.GetLocaleString("fb_login_invite_title");
        this.tfSubTitle.text = LocalizationManager.Instance.GetLocaleString("fb_login_invite_subtitle");
        this.tfDescr1.text = LocalizationManager.Instance.GetLocaleString("fb_login_invite_descr1");
        this.tfDescr1b.text = LocalizationManager.Instance.GetLocaleString("fb_login_invite_descr1b");
        this.tfDescr2.text = LocalizationManager.Instance.GetLocaleString("fb_login_invite_descr2");
        this.tfDescr3.text = LocalizationManager.Instance.GetLocaleString("fb_login_invite_descr3");
        this.tfLoginFacebookBtnLabel.text = LocalizationManager.Instance.GetLocaleString("menu_facebook");
        int bonusCash = ConfigurationManager.Instance.GeneralConfigs.GetIntValue("facebookBonusCash", 0);
        string prizeText = LocalizationManager.Instance.GetLocaleString("menu_login_fb_prize");
        // Every "$" in the localized prize text becomes the configured Facebook bonus cash, 0 if
        // not configured.
        prizeText = prizeText.Replace("$", bonusCash.ToString());
        this.tfLoginFacebookDescrBtnLabel.text = prizeText;
        // Without a login only the login panel is shown and no fill starts.
        if (!GolfFacebook.Instance.IsLoggedIn)
        {
            this.loginGo.SetActive(true);
            this.ScrollSection.SetActive(false);
            this.SearchGo.SetActive(false);
            return;
        }
        this.loginGo.SetActive(false);
        this.ScrollSection.SetActive(true);
        this.SearchGo.SetActive(false);
        this.FocusOnSearchGo.SetActive(false);
        this.BtGiveFocusToInputSearch.gameObject.SetActive(true);
        FriendsManager.Instance.RefreshRecentlyOnlineTimeRecords();
        if (!this.isSetupped)
        {
            // One-time measuring of the scroller, done on the first logged-in show.
            this.scrollerController = this.ScrollSection.transform.Find("Scroller").gameObject.GetComponent<ScrollerController>();
            this.disactivateItemsOutOfScroll = this.scrollerController.disactivateItemsOutOfScroll;
            this.scrollerContentTransform = this.ScrollSection.transform.Find("Scroller/ScrollerContent");
            Vector3[] corners = new Vector3[4];
            RectTransform scrollerRectTransform = this.scrollerController.GetComponent<RectTransform>();
            scrollerRectTransform.GetWorldCorners(corners);
            // World corners run bottom-left, top-left, top-right, bottom-right, so this is the
            // world height.
            float height = corners[1].y - corners[0].y;
            float canvasScale = this.uiManager.CanvasForeground.parent.localScale.y;
            // World height divided by the canvas scale gives the height in the scroller's units;
            // e.g. 900 / 1.5 = 600, and 600 / (110 + 10) = 5 rows, truncated on the next line.
            this.howManyItemsOnScreen = (height / canvasScale) / (this.scrollerController.itemSize + this.scrollerController.itemsSpace);
            this.howManyItemsOnScreen = (int) this.howManyItemsOnScreen;
            // Half the height less half a row and half a gap, truncated: with the figures above,
            // 300 - 60 = 240.
            this.scrollerController.offset = (int) (((height * 0.5f) / canvasScale) - ((this.scrollerController.itemSize * 0.5f) + (this.scrollerController.itemsSpace * 0.5f)));
            this.isSetupped = true;
        }
        this.spriteCacheSize = SpriteCacheManager.Instance.GetCacheSize(SpriteCacheManager.TEMPORARY_CATEGORY);
        this.LoadingFillScroller.SetActive(false);
        // Any fill still running is stopped first so two coroutines never fill the same pool.
        this.StopFillScrollerCoroutine();
        this.fillScrollerCoroutine = base.StartCoroutine(this.FillScroller());
        return;
    }

    protected override void InvokeHideEnd()
    {
        base.InvokeHideEnd();
        // A fill running while hidden is stopped and its scroller settings put back.
        this.StopFillScrollerCoroutine();
        return;
    }

    public override void PlayHideSound()
    {
        // Empty so the page opens and closes silently.
        return;
    }

    public override void PlayShowSound()
    {
        return;
    }

    public void ToggleBackButton(bool enabled)
    {
        this.BackButton.SetActive(enabled);
        return;
    }

    public void StartChallengeSentFxPrefab(Vector3 pos)
    {
        // Only plays the selection sound.
        GameAudioManager.Instance.PlaySound("menu_selected_opponent", false);
        return;
    }

    public void UpdateFbSpamInviteBtns()
    {
        // Re-runs Setup only on the invite row, so its buttons reflect the newly sent invite
        // state. Pooled rows parked out of the list were never set up and hold no data.
        int poolSize = this.scrollerController.ItemsPoolSize();
        for (int i = 0; i < poolSize; i++)
        {
            UIFriendItem friendItem = this.scrollerController.ItemsPool()[i].GetComponent<UIFriendItem>();
            if (friendItem.GetUIFriendData() != null && friendItem.GetUIFriendData().isFbSpamInvite)
            {
                friendItem.Setup(friendItem.GetUIFriendData());
            }
        }
        return;
    }

    public void UpdateInvitablesBtns()
    {
        return;
    }

    public void UpdateFriendStatus(FriendData updatedFriendData)
    {
        if (updatedFriendData == null)
        {
            return;
        }
        int poolSize = this.scrollerController.ItemsPoolSize();
        for (int i = 0; i < poolSize; i++)
        {
            // Matches rows by friend id and updates each pooled row holding that friend.
            UIFriendItem friendItem = this.scrollerController.ItemsPool()[i].GetComponent<UIFriendItem>();
            // A row not filled yet has no data.
            if (friendItem == null || friendItem.GetUIFriendData() == null)
            {
                continue;
            }
            FriendData friendData = friendItem.GetUIFriendData().friendData;
            if (friendData == null)
            {
                continue;
            }
            if (friendData.CoreDetails.Id == updatedFriendData.CoreDetails.Id)
            {
                friendItem.UpdateStatus(updatedFriendData);
            }
        }
        return;
    }

    public void OnInviteRequestSent()
    {
        this.UpdateFbSpamInviteBtns();
        return;
    }

    public void SaveScrollerActualItemIdx()
    {
        ScrollerActualItemIdx = this.scrollerController.GetActualItemIdx();
        return;
    }

    public void SpamInviteRequestSent(bool success, List<string> ids)
    {
        if (success)
        {
            string key = PlayerData.Instance.CoreDetails.Id + FB_INVITED_IDS_PP;
            // Merges the new ids into the comma-separated list: stored "a,b" with ids [b, c] saves
            // "a,b,c". Union drops duplicates, and RemoveEmptyEntries keeps an empty stored string
            // from adding a blank id.
            PlayerPrefs.SetString(key, string.Join(",", PlayerPrefs.GetString(key, string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Union(ids)));
            PlayerPrefs.Save();
            this.UpdateFbSpamInviteBtns();
            this.UpdateInvitablesBtns();
        }
        return;
    }

    public void Signal_OnInputFieldChangeText(string str)
    {
        // The argument is ignored; the trimmed field text is used, and a refill only starts when
        // it differs from the current search.
        string text1 = this.SearchInputField.text.Trim();
        if (!this.searchStr.Equals(text1))
        {
            this.searchStr = text1;
            this.StopFillScrollerCoroutine();
            this.fillScrollerCoroutine = base.StartCoroutine(this.FillScroller());
        }
        return;
    }

    public void Signal_OnInputFieldEndEdit(string str)
    {
        string text1 = this.SearchInputField.text.Trim();
        if (!this.searchStr.Equals(text1))
        {
            this.searchStr = text1;
            this.StopFillScrollerCoroutine();
            this.fillScrollerCoroutine = base.StartCoroutine(this.FillScroller());
        }
        return;
    }

    public void Signal_OnClearInputSearch()
    {
        GameAudioManager.Instance.PlaySound("click", false);
        this.searchStr = string.Empty;
        this.SearchInputField.text = string.Empty;
        this.StopFillScrollerCoroutine();
        this.fillScrollerCoroutine = base.StartCoroutine(this.FillScroller());
        return;
    }

    public void Signal_OnGiveFocusToInputSearch()
    {
        this.SearchInputField.OnSelect(new BaseEventData(EventSystem.current));
        return;
    }

    public void Signal_OnLoginWithFacebookRelease()
    {
        // Starts the Facebook login only when the stored realm is the enum's default value and the
        // network is connected.
        if (LoginManager.Instance.PlayerLoginData.realm == default(golf.create_session.realm_enum) && GolfNetworkManager.Instance.IsConnected())
        {
            LoginManager.Instance.LoginWithFacebook();
            UIManager.Instance.Show<UIWaitConnectPopup>();
        }
        return;
    }

    public void Signal_OnBackRelease()
    {
        // Goes back to the room page if a challenge room exists, otherwise to the main menu.
        if (FriendsManager.Instance.Challenges.HasRoom)
        {
            this.uiManager.Show<UIRoomPage>();
        }
        else
        {
            this.uiManager.Show<UIMain>();
        }
        return;
    }

    public override void OnBackButton()
    {
        this.Signal_OnBackRelease();
        return;
    }

    private void Signal_OnActualItemChanged(int idx)
    {
        // Ignored during a fill; FillScroller resets prevActualItemIdx, so the first change after
        // it lays out every pooled row.
        if (this.fillingScroller)
        {
            return;
        }
        if (this.prevActualItemIdx < 0)
        {
            // First layout: pool row i shows entry idx + i - scrollerPlus, so the window begins
            // scrollerPlus rows above idx.
            for (int i = 0; i < this.howManyItemsOnScroller; i++)
            {
                this.SetupScrollerObject(this.scrollerController.GetItemFromPool(i, false), (idx + i) - this.scrollerPlus);
            }
        }
        else if (this.prevActualItemIdx > idx)
        {
            // Scrolling up: each step moves the last pooled row to the front and gives it the
            // entry just above the window; prev 10, idx 8, scrollerPlus 5 fills entries 4 then 3.
            for (int i = 0; i < (this.prevActualItemIdx - idx); i++)
            {
                GameObject child = this.scrollerController.GetItemFromPool(this.howManyItemsOnScroller - 1, false);
                this.scrollerController.ItemsPool().RemoveAt(this.howManyItemsOnScroller - 1);
                this.scrollerController.ItemsPool().Insert(0, child);
                this.SetupScrollerObject(child, ((this.prevActualItemIdx - i) - this.scrollerPlus) - 1);
            }
        }
        else if (idx > this.prevActualItemIdx)
        {
            // Scrolling down: each step moves the first pooled row to the end and gives it the
            // entry just below the window; prev 10, idx 12, 6 rows on screen, scrollerPlus 5 fills
            // entries 21 and 22. This relies on pool order matching row order.
            for (int i = 0; i < (idx - this.prevActualItemIdx); i++)
            {
                GameObject child = this.scrollerController.GetItemFromPool(0, false);
                this.scrollerController.ItemsPool().RemoveAt(0);
                this.scrollerController.ItemsPool().Add(child);
                this.SetupScrollerObject(child, ((this.prevActualItemIdx + i) + ((int) this.howManyItemsOnScreen)) + this.scrollerPlus);
            }
        }
        this.prevActualItemIdx = idx;
        return;
    }

    private void SetupScrollerObject(GameObject go, int index)
    {
        // Indices outside the list (above the top or past the end) park the row at position -5,
        // outside the content, and hide it.
        if (index < 0 || index >= this.scrollerEntries.Count)
        {
            go.transform.localPosition = this.scrollerController.IdxToLocalPosition(-5f);
            go.transform.SetParent(this.scrollerController.transform.parent, false);
            if (go.activeSelf)
            {
                go.SetActive(false);
            }
        }
        else
        {
            go.transform.localPosition = this.scrollerController.IdxToLocalPosition(index);
            go.GetComponent<UIFriendItem>().Setup(this.scrollerEntries[index]);
            if (!go.activeSelf)
            {
                go.SetActive(true);
            }
        }
        return;
    }

    private List<FriendData> SortFriendsList(List<FriendData> friends)
    {
        // Online friends first, then the manager's sorting index, then challengeable friends, then
        // higher total winnings (negated for ascending order), then display name.
        return friends
            .OrderBy(o => o.StatusDetails.IsOnline ? 0f : 1f)
            .ThenBy(o => FriendsManager.Instance.GetSortingIndex(o))
            .ThenBy(o => o.StatusDetails.IsChallengable ? 0f : 1f)
            .ThenBy(o => ((float) o.TotalWinnings) * -1f)
            .ThenBy(o => o.CoreDetails.DisplayName)
            .ToList();
    }

    private IEnumerator FillScroller()
    {
        this.fillingScroller = true;
        // While filling, snapping and auto-hiding are off and the content is hidden, so rows
        // aren't shown or snapped half set up.
        this.scrollerController.snappingOn = false;
        this.scrollerController.disactivateItemsOutOfScroll = false;
        this.scrollerController.scrollerContent.SetActive(false);
        this.prevActualItemIdx = -1;
        // Waits one frame, then for any pending friends request to finish, so AllFriends is
        // complete.
        yield return null;
        while (OnGetFriends.IsWaitingForResponse)
        {
            yield return null;
        }
        int createdInFrame = 0;
        bool searchStringIsEmpty = string.IsNullOrEmpty(this.searchStr);
        this.scrollerEntries = new List<UIFriendData>();
        if (searchStringIsEmpty)
        {
            // The invite row comes first, and only when there is no search.
            this.scrollerEntries.Add(new UIFriendData { isFbSpamInvite = true });
        }
        List<FriendData> friendsList = this.SortFriendsList(FriendsManager.Instance.AllFriends);
        int numFriends = friendsList.Count;
        for (int i = 0; i < numFriends; i++)
        {
            FriendData friend = friendsList[i];
            // With a search, only friends whose display name contains the text are listed.
            if (searchStringIsEmpty || friend.CoreDetails.DisplayNameContains(this.searchStr))
            {
                this.scrollerEntries.Add(new UIFriendData { friendData = friend });
            }
        }
        if (this.spriteCacheSize > 0)
        {
            // Only when a cache size was saved: grows it to the friend count, capped at 250, but
            // never below the saved size; 400 friends with 100 saved gives 250, 30 friends gives
            // 100.
            SpriteCacheManager.Instance.SetCacheSize(SpriteCacheManager.TEMPORARY_CATEGORY, Mathf.Max(Mathf.Min(250, numFriends), this.spriteCacheSize));
        }
        int howMany = this.scrollerEntries.Count;
        int howManyChild = this.scrollerController.ItemsPoolSize();
        this.howManyItemsOnScroller = (int) this.howManyItemsOnScreen + this.scrollerPlus + this.scrollerPlus;
        int totScrollerEntries = this.scrollerEntries.Count;
        int tot = Mathf.Max(this.howManyItemsOnScroller, totScrollerEntries);
        int itemsCount = 0;
        // Runs max(pool, entries) times but only pool indices do work: existing pool rows are
        // reused and missing ones created from the prefab with the scroller's item height.
        for (int i = 0; i < tot; i++)
        {
            itemsCount++;
            if (i < this.howManyItemsOnScroller)
            {
                if (i < howManyChild)
                {
                    this.scrollerController.GetItemFromPool(i, true);
                    createdInFrame++;
                }
                else
                {
                    GameObject item = Instantiate<GameObject>(this.FriendItemPrefab, this.scrollerController.transform.localPosition, Quaternion.identity);
                    item.name = "item" + itemsCount;
                    item.transform.SetParent(this.scrollerContentTransform, false);
                    RectTransform itemRectTransform = item.GetComponent<RectTransform>();
                    itemRectTransform.anchoredPosition = default(Vector2);
                    itemRectTransform.localScale = Vector3.one;
                    itemRectTransform.sizeDelta = new Vector2(itemRectTransform.sizeDelta.x, this.scrollerController.itemSize);
                    createdInFrame++;
                }
            }
            // After more than 12 rows in a frame it waits for the frame end, spreading creation
            // over frames.
            if (i < howMany - 1 && createdInFrame > 12)
            {
                yield return new WaitForEndOfFrame();
                createdInFrame = 0;
            }
        }
        // Detached from the highest index down so lower indices stay valid; rows beyond the entry
        // count leave the pool.
        for (int n = howManyChild - 1; n >= howMany; n--)
        {
            this.scrollerController.DeattachChild(n);
        }
        this.scrollerController.Init(howMany);
        if (itemsCount > 0)
        {
            // Drag range from -0.45 to entries - rows on screen + 1 + 0.45, at least 0.45; 20
            // entries with 6 on screen gives 15.45.
            this.scrollerController.SetupMinMaxDragIdx(-0.45f, Mathf.Max(0.45f, totScrollerEntries - (int) this.howManyItemsOnScreen + 1 + 0.45f));
            // Cleared before restoring the index so Signal_OnActualItemChanged handles the change
            // this causes and lays out the pool.
            this.fillingScroller = false;
            this.scrollerController.SetScrollActualItemIdx(ScrollerActualItemIdx > 0 ? ScrollerActualItemIdx : 0);
        }
        this.scrollerController.snappingOn = true;
        this.scrollerController.disactivateItemsOutOfScroll = this.disactivateItemsOutOfScroll;
        this.scrollerController.scrollerContent.SetActive(true);
        RectTransform scrollerControllerRectTransform = this.scrollerController.GetComponent<RectTransform>();
        // The right inset is 10 units larger when the entries don't all fit on screen.
        float offsetMaxX = this.howManyItemsOnScreen < totScrollerEntries ? -16f : -6f;
        if (offsetMaxX != scrollerControllerRectTransform.offsetMax.x)
        {
            scrollerControllerRectTransform.offsetMax = new Vector2(offsetMaxX, scrollerControllerRectTransform.offsetMax.y);
        }
        this.fillingScroller = false;
    }

    private void StopFillScrollerCoroutine()
    {
        // Puts back what the interrupted fill would have restored, so the scroller isn't left
        // hidden or flagged as filling.
        if (this.fillScrollerCoroutine != null)
        {
            base.StopCoroutine(this.fillScrollerCoroutine);
            this.fillScrollerCoroutine = null;
            this.fillingScroller = false;
            this.scrollerController.disactivateItemsOutOfScroll = this.disactivateItemsOutOfScroll;
            this.scrollerController.scrollerContent.SetActive(true);
        }
        return;
    }

    private void OnUserInfoReceived()
    {
        // Redoes the whole show setup, so the view matches the new login state.
        this.InvokeShowStart();
        return;
    }
}
