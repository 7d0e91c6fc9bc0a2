/*
 * Drives the bottom navigation bar: it wires each footer button's click to a handler that switches
 * pages, and it keeps three badges current: an upgrade counter, a new-deal bubble, and a mini
 * badge that counts boxes plus active promotions. Buttons are addressed by casting FooterButtonIds
 * to an index into footerButtons, so the serialized array order must match that enum. On each show
 * it initializes the buttons, refreshes every badge and subscribes to club data updates, and it
 * drops that subscription on hide or destroy. Badge refreshes also arrive through
 * OnRefreshBadgeState once Awake registers the footer with the promo badge manager. Each click
 * handler first ignores taps on the already selected button and taps made while a challenge host
 * waits for a match, and only then raises ButtonClicked and changes pages.
 */
using System;
using System.Linq;
using SBS.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>   Controller for the UI footer.   </summary>
public class UIFooter : UISharedObject, IPromoBadgeListener
{
    /// <summary>
    /// Receives the button's index, which is the int value of its FooterButtonIds entry.
    /// </summary>
    public delegate void ButtonClickedDelegate(int buttonIndex);

    /// <summary>   Called when any button in the footer is clicked.    </summary>
    public event ButtonClickedDelegate ButtonClicked;

    /// <summary>
    /// Indexed by (int)FooterButtonIds throughout, so element i must be the button for enum value
    /// i; Reset fills it in child hierarchy order.
    /// </summary>
    [SerializeField] private UIFooterButton[] footerButtons;

    /// <summary>
    /// Upgrade counter badge, shown only while possible club upgrades plus new items add up to more
    /// than zero.
    /// </summary>
    [SerializeField] private GameObject upgradeCountGO;
    [SerializeField] private Text tfUpgradeCount;

    /// <summary>
    /// New-deal bubble. Its active state also decides where the Shop button leads (see
    /// OnShopButtonClicked).
    /// </summary>
    [SerializeField] private GameObject badgeNewDealGO;
    [SerializeField] private Text tfNewDeal;

    /// <summary>
    /// Mini badge that shows boxes plus active promotions. SetBoxCount sets it, and ShowNewDeal and
    /// ShowMiniBadge can show it again.
    /// </summary>
    [SerializeField] private GameObject miniBadgeGO;
    [SerializeField] private Text tfMiniBadge;

    [SerializeField] private UIFriendsBadge friendsBadge;

    /// <summary>
    /// Copied from the badge manager's enteredInShop on each refresh. In the MiniBadge state it
    /// switches the display to icon only.
    /// </summary>
    private bool hideRedBadge = false;

    private bool showBalloon = true;

    public Color TextUnselectedColor = Color.white;
    public Color TextSelectedColor = Color.white;

    //The current amount of boxes (common + premium + vip)
    private int currentBoxCount;

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset. It collects the child
    /// buttons in hierarchy order, and that order must then follow FooterButtonIds.
    /// </summary>
    private void Reset()
    {
        footerButtons = transform.GetComponentsInChildren<UIFooterButton>();
    }

    protected override void Awake()
    {
        base.Awake();

        //For each found footer button add EventTriggers
        for (int i = 0; i < footerButtons.Length; i++)
        {
            // Adds a new EventTrigger to each button's GameObject, with one entry for pointer down
            // and one for pointer up; each entry casts its event data to PointerEventData.
            EventTrigger trigger = footerButtons[i].bt.gameObject.AddComponent<EventTrigger>();

            EventTrigger.Entry entryTriggerDown = new EventTrigger.Entry();
            entryTriggerDown.eventID = EventTriggerType.PointerDown;

            entryTriggerDown.callback.AddListener((data) => OnPointerDownDelegate((PointerEventData)data));

            EventTrigger.Entry entryTriggerUp = new EventTrigger.Entry();
            entryTriggerUp.eventID = EventTriggerType.PointerUp;

            entryTriggerUp.callback.AddListener((data) => OnPointerUpDelegate((PointerEventData)data));

            trigger.triggers.Add(entryTriggerDown);
            trigger.triggers.Add(entryTriggerUp);
        }

        //Add click events to buttons
        footerButtons[(int)FooterButtonIds.SHOP].bt.onClick.AddListener(OnShopButtonClicked);
        footerButtons[(int)FooterButtonIds.CUSTOMIZE].bt.onClick.AddListener(OnCustomizeButtonClicked);
        footerButtons[(int)FooterButtonIds.HOME].bt.onClick.AddListener(OnHomeButtonClicked);
        footerButtons[(int)FooterButtonIds.SOCIAL].bt.onClick.AddListener(OnFriendsButtonClicked);
        footerButtons[(int)FooterButtonIds.LEADERBOARD].bt.onClick.AddListener(OnLeaderboardButtonClicked);

        // Registers as an IPromoBadgeListener; OnRefreshBadgeState below is that listener's
        // method.
        GolfPromoBadgeManager.Instance.RegisterBadge(this);

        friendsBadge.Subscribe(this);
    }

    void OnDestroy()
    {
        footerButtons[(int)FooterButtonIds.SHOP].bt.onClick.RemoveAllListeners();
        footerButtons[(int)FooterButtonIds.CUSTOMIZE].bt.onClick.RemoveAllListeners();
        footerButtons[(int)FooterButtonIds.HOME].bt.onClick.RemoveAllListeners();
        footerButtons[(int)FooterButtonIds.SOCIAL].bt.onClick.RemoveAllListeners();

        // A footer destroyed while shown never reaches InvokeHideEnd, and the badge manager
        // outlives it.
        if (ClubsManager.Instance != null) ClubsManager.Instance.OnClubDataUpdate -= UpdateUpgradeCount;
        if (Manager<GolfPromoBadgeManager>.Instance != null) GolfPromoBadgeManager.Instance.UnregisterBadge(this);
        
        // Stops any coroutine still running on this behaviour before it goes away.
        StopAllCoroutines();
    }

	/// <summary>   Called on the first frame of Show animation.    </summary>
	protected override void InvokeShowStart()
    {   
        base.InvokeShowStart();

        // Buttons are re-initialized with this footer on every show, not once in Awake.
        for (int i = 0; i < footerButtons.Length; ++i)
        {
            footerButtons[i].Initialize(this);
        }

        // Counts are refreshed before subscribing, so the badges are right on the first shown
        // frame. Later club changes arrive through OnClubDataUpdate until InvokeHideEnd removes
        // the handler.
        UpdateUpgradeCount(null);
        SetBoxCount();
        OnRefreshBadgeState();

        ClubsManager.Instance.OnClubDataUpdate += UpdateUpgradeCount;
    }

    protected override void InvokeHideEnd()
    {
        base.InvokeHideEnd();

        // Pairs with the subscription in InvokeShowStart, so a hidden footer stops updating its
        // counter.
        ClubsManager.Instance.OnClubDataUpdate -= UpdateUpgradeCount;
    }

    /// <summary>
    /// Selects the button whose index equals id and deselects every other one; an id with no
    /// matching index deselects all of them.
    /// </summary>
    public void SelectButton(FooterButtonIds id)
    {
        for(int i = 0; i < footerButtons.Length; i++)
        {
            if((int)id == i)
            {
                footerButtons[i].Select();
            }
            else
            {
                footerButtons[i].DeSelect();
            }
        }
    }

    /// <summary>
    /// Puts only the matching button back to the Normal state and leaves the others untouched,
    /// unlike SelectButton.
    /// </summary>
    public void ForceDeselectButton(FooterButtonIds id)
    {
        for (int i = 0; i < footerButtons.Length; i++)
        {
            if ((int)id == i)
            {
                footerButtons[i].SetState(UIFooterButton.States.Normal);
            }
        }
    }

    public void SetupTexts() {
        for(int i = 0; i < footerButtons.Length; ++i) {
            footerButtons[i].SetupText();
        }
    }

    /// <summary>
    /// The club argument is not read. The count is rebuilt from all clubs each time, so any club
    /// update or a null call gives the same result. Example: 2 possible club upgrades and 1 new
    /// item show 3.
    /// </summary>
    public void UpdateUpgradeCount(Club club)
    {
        var upgradesPossibleCount = ClubsManager.Instance.GetPossibleClubsUpgradeCount();

        // Don't forget that items are also upgradable.
        upgradesPossibleCount += PlayerData.Instance.UserProducts.NewItemsCount();

        if (upgradesPossibleCount > 0)
        {
            // activeSelf is checked so SetActive is called only when the state actually changes.
            if (upgradeCountGO.activeSelf == false)
            {
                upgradeCountGO.SetActive(true);
            }

            tfUpgradeCount.text = upgradesPossibleCount.ToString();
        }
        else
        {
            if(upgradeCountGO.activeSelf == true)
            {
                upgradeCountGO.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sums common, premium and vip boxes into currentBoxCount; the mini badge shows that sum plus
    /// active promotions. Example: 2 common, 0 premium, 1 vip and 3 promotions show 6. With no
    /// boxes the badge is hidden here even if promotions exist, though ShowNewDeal or ShowMiniBadge
    /// may show it again during the same refresh.
    /// </summary>
    public void SetBoxCount()
    {
        int boxCount = BoxesManager.Instance.GetBoxAmount(BoxCategory.common);
        boxCount += BoxesManager.Instance.GetBoxAmount(BoxCategory.premium);
        boxCount += BoxesManager.Instance.GetBoxAmount(BoxCategory.vip);
        currentBoxCount = boxCount;

        if (currentBoxCount > 0)
        {
            miniBadgeGO.SetActive(true);
            tfMiniBadge.text = (currentBoxCount + GolfPromoBadgeManager.Instance.NumActivePromotions).ToString();
        }
        else
        {
            miniBadgeGO.SetActive(false);
        }
    }

    /// <summary>   Toggles whether the input on the footer is enabled or not. </summary>
    /// <param name="enabled">  true to enabled. </param>
    public void ToggleInputEnabled(bool enabled)
    {
        // Only interactable changes; the buttons stay visible and keep their selection state.
        for (int index = 0; index < footerButtons.Length; ++index)
        {
            footerButtons[index].bt.interactable = enabled;
        }
    }

    void OnPointerDownDelegate(PointerEventData data)
    {
    }

    void OnPointerUpDelegate(PointerEventData data)
    {
    }

    #region Buttons

    /// <summary>
    /// Ignores a second tap on the current page and any tap while the player hosts a challenge
    /// waiting for a match. Otherwise it raises ButtonClicked, hides every UIPage and shows UIMain.
    /// </summary>
    void OnHomeButtonClicked()
    {
        if (footerButtons[(int)FooterButtonIds.HOME].IsSelected() == true) { return; }

        if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch() == true) return;

        if(ButtonClicked != null)
        {
            ButtonClicked((int)FooterButtonIds.HOME);
        }

        UIManager.Instance.HideAll<UIPage>();
        UIManager.Instance.Show<UIMain>();
    }

    void OnFriendsButtonClicked()
    {
        if (footerButtons[(int)FooterButtonIds.SOCIAL].IsSelected() == true) { return; }

        if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch() == true) return;

        // Without a Facebook login the invite login popup is shown instead, and ButtonClicked is
        // not raised.
        if(!GolfFacebook.Instance.IsLoggedIn) {
            UIManager.Instance.Show<UIFacebookInviteLoginPopup>();
            return;
        }

        if (ButtonClicked != null)
        {
            ButtonClicked((int)FooterButtonIds.SOCIAL);
        }

        UIManager.Instance.HideAll<UIPage>();

        // The social page opened from the footer has its back button turned off.
        UIManager.Instance.Show<UISocialPage>().ToggleBackButton(false);
    }

    void OnCustomizeButtonClicked()
    {
        if (footerButtons[(int)FooterButtonIds.CUSTOMIZE].IsSelected()) { return; }

        if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch()) return;

        if (ButtonClicked != null)
        {
            ButtonClicked((int)FooterButtonIds.CUSTOMIZE);
        }

        UIManager.Instance.HideAll<UIPage>();
        UIManager.Instance.Show<UICustomizationTabsPage>();
    }

    /// <summary>
    /// ButtonClicked fires before the route is chosen. With the new-deal bubble hidden, the shop
    /// opens on its Deals section. With the bubble shown, Signal_OnNewDealClicked picks the Pom or
    /// Promo section.
    /// </summary>
    void OnShopButtonClicked()
    {
        if (footerButtons[(int)FooterButtonIds.SHOP].IsSelected()) { return; }

        if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch()) return;

        if (ButtonClicked != null)
        {
            ButtonClicked((int)FooterButtonIds.SHOP);
        }

        if(!badgeNewDealGO.activeSelf) {
            UIManager.Instance.HideAll<UIPage>();
            UIManager.Instance.Get<UIHeader>().GoToShopSection("Deals");
            return;
        }
        
        Signal_OnNewDealClicked();
    }

    void OnLeaderboardButtonClicked()
    {
        if (footerButtons[(int)FooterButtonIds.LEADERBOARD].IsSelected()) { return; }

        if (FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch()) return;

        if (ButtonClicked != null)
        {
            ButtonClicked((int)FooterButtonIds.LEADERBOARD);
        }

        // Unlike the other tabs, no page is hidden here; only a coming-soon popup is shown.
        UIManager.Instance.Show<UIComingSoonPopup>();
    }

    #endregion //Buttons
    #region BadgeN

    /// <summary>
    /// Acts only while the new-deal bubble is visible. An active pom, or a pom with a
    /// pending-request badge, takes precedence over common or tier promotions. If neither holds, no
    /// section is opened.
    /// </summary>
    public void Signal_OnNewDealClicked() {
        if(FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch()) return;

        if(IsBubbleNewDealVisible()) {
            bool pomExists = GolfPom.Instance.ExistsActivePromo || GolfPom.Instance.ShouldShowExtraBadgeForPendingRequest;
            bool promoExists = GolfPromotions.Instance.GetAllCommonPromos().Count > 0 || GolfTierPromotions.Instance.ShouldShowExtraBadgeForPendingRequest;

            if(pomExists) {
                ForcePomSectionInShop();
            } else if(promoExists) {
                ForcePromoSectionInShop();
            }
        }
    }

    /// <summary>
    /// Both helpers go through UIHeader.GoToShopSection, which needs the header to have been shown
    /// once so that its shop popup and footer references are set.
    /// </summary>
    static void ForcePomSectionInShop() {
        UIManager.Instance.Get<UIHeader>().GoToShopSection("Pom");
    }

    static void ForcePromoSectionInShop() {
        UIManager.Instance.Get<UIHeader>().GoToShopSection("Promo");
    }

    #endregion //BadgeN
    #region IPromoBadgeListener

    /// <summary>
    /// Returns early while the footer is inactive, and InvokeShowStart calls it again on each show.
    /// The box count is refreshed first because every display path reuses currentBoxCount. When
    /// there are no promotions, or the game is in offline mode, only the bubble is hidden, and the
    /// mini badge stays as SetBoxCount left it.
    /// </summary>
    public void OnRefreshBadgeState() {
        if(!gameObject.activeInHierarchy) return;

        //Box Logic
        this.SetBoxCount();

        //Promo Logic
        if(GolfPromoBadgeManager.Instance.NumActivePromotions <= 0) {
            HideUIElements();
            return;
        }

        if(LoginManager.Instance.PlayerLoginData.offlineMode) {
            HideUIElements();
            return;
        }

        hideRedBadge = GolfPromoBadgeManager.Instance.enteredInShop;

        // FullBadge shows the bubble, or only the mini badge when showBalloon is false. NoBadge
        // hides the bubble. MiniBadge hides the bubble and shows the mini badge unless the player
        // has already entered the shop.
        switch(GolfPromoBadgeManager.Instance.state) {
            case GolfPromoBadgeManager.State.Inactive:
                HideUIElements();
                break;
            case GolfPromoBadgeManager.State.FullBadge:
                if(showBalloon) {
                    ShowNewDeal();
                } else { 
                    ShowMiniBadge();
                }
                break;
            case GolfPromoBadgeManager.State.NoBadge:
                ShowIconOnly();
                break;
            case GolfPromoBadgeManager.State.MiniBadge:
                if(hideRedBadge) {
                    ShowIconOnly();
                } else {
                    ShowMiniBadge();
                }
                break;
        }
    }

    private void HideUIElements() {
        badgeNewDealGO.SetActive(false);
    }

    /// <summary>
    /// Shows the mini badge even when there are no boxes, so it then counts promotions only; for
    /// example, 0 boxes and 2 promotions show 2. The bubble text is the localized promo_new_deal
    /// string.
    /// </summary>
    private void ShowNewDeal() {
        badgeNewDealGO.SetActive(true);
        miniBadgeGO.SetActive(true);
        tfMiniBadge.text = (currentBoxCount + GolfPromoBadgeManager.Instance.NumActivePromotions).ToString();
        tfNewDeal.text = LocalizationManager.Instance.GetLocaleString("promo_new_deal");
    }

    /// <summary>
    /// Same effect as HideUIElements: only the bubble goes, and the mini badge keeps whatever
    /// SetBoxCount gave it.
    /// </summary>
    private void ShowIconOnly() {
        badgeNewDealGO.SetActive(false);
    }

    private void ShowMiniBadge() {
        badgeNewDealGO.SetActive(false);
        miniBadgeGO.SetActive(true);
        tfMiniBadge.text = (currentBoxCount + GolfPromoBadgeManager.Instance.NumActivePromotions).ToString();
    }

    /// <summary>
    /// Uses activeSelf rather than activeInHierarchy, so the bubble counts as visible even while
    /// the footer itself is hidden.
    /// </summary>
    private bool IsBubbleNewDealVisible() {
        return badgeNewDealGO.activeSelf;
    }
    #endregion // IPromoBadgeListener
}
