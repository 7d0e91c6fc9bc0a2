/*
 * Runs a customization page with two tabs: clubs, and a combined skins/effects tab. Each tab has a
 * section entry whose scroller lists one area per terrain type or equipment group. InvokeShowStart
 * sets up the header and footer and builds the scroller configurations. It subscribes to club
 * events, fills the "your bag" slots, shows badges counting new items, and selects the clubs tab,
 * scrolling to AreaToBeShownAtStartUp or to Grass. Tab and equipped-slot signals bring an area to
 * the top, with currentlyFirst holding the hash of the top area's name; TabsSelectorTransform is
 * kept as first child of the active scroller content. InvokeHideEnd undoes the subscriptions and
 * resets the scrollers and the static start area.
 */
using System.Collections;
using System.Collections.Generic;
using DALTETEC.Math;
using UnityEngine;
using UnityEngine.UI;

public class UICustomizationTabsPage : UIPage
{
    /// <summary>
    /// Looked up by tabType through GetByTab, so order in the list does not matter; the first entry
    /// is the fallback for an unmatched tab, so the list must not be empty.
    /// </summary>
    [SerializeField]
    private List<CustomizationSectionsData> sectionsData;

    [SerializeField]
    private Color SelectedColor = Color.white;

    [SerializeField]
    private Color UnSelectedColor = Color.white;

    /// <summary>
    /// Extra height the selector gets at the start of FakeEnterSectionAnimation before it shrinks
    /// back over EnterAnimationTime seconds.
    /// </summary>
    [SerializeField]
    private float EnterAnimationOffset = 150f;

    [SerializeField]
    private float EnterAnimationTime = 0.30f;

    [Header("Your Bag Section")]

    [SerializeField]
    private RectTransform TabsSelectorTransform;

    /// <summary>
    /// Slot i shows the club for (TerrainType)i in UpdateEquippedClubs, so list order must follow
    /// the enum order.
    /// </summary>
    [SerializeField]
    private List<UIClubItem> EquippedClubs;

    [SerializeField]
    private GameObject EquippedClubsGO;

    /// <summary>
    /// Slot i is filled with the equipped item whose type ID equals typeIds[i], so this list may
    /// hold at most as many slots as typeIds has entries.
    /// </summary>
    [SerializeField]
    private List<UICustomizationItem> EquippedItems;

    [SerializeField]
    private GameObject EquippedItemsGo;

    [SerializeField]
    private Text ClubsText;

    [SerializeField]
    private Text BallsText;

    [SerializeField]
    private Text YourBagText;


    /// <summary>
    /// Static so other code can set it before the page opens; when non-empty at show time the clubs
    /// scroller jumps to the area with this name instead of Grass. InvokeHideEnd clears it.
    /// </summary>
    public static string AreaToBeShownAtStartUp = string.Empty;
    private float spacing = 60f;
    /// <summary>
    /// Item type IDs matched against EquippedItems by index in UpdateEquippedItems.
    /// </summary>
    private int[] typeIds = new[] { 1, 5, 6 };

    //we should probably have this info in some kind of SO
    private Dictionary<CustomizationTabs, List<ScrollableAreaConfiguration>> scrollableConfigurationsByTab = new Dictionary<CustomizationTabs, List<ScrollableAreaConfiguration>>();

    private UIFooter footer;
    private UIHeader header;
    /// <summary>
    /// Hash of the name of the area currently placed first; the release signals compare against it
    /// to ignore a repeat request for the same area.
    /// </summary>
    private int currentlyFirst;
    /// <summary>
    /// Captured in InvokeShowStart; FakeEnterSectionAnimation grows the selector from this size and
    /// always ends by restoring it.
    /// </summary>
    private Vector2 initialTabSectionSize;

    /// <summary>
    /// Rebuilds the area lists for the Clubs and Effects tabs on every call. The Clubs scroller
    /// gets its list at once, through Configure the first time and RefreshData later. The Effects
    /// list is only stored here; Signal_EffectsRelease hands it to the scroller when that scroller
    /// is not yet initialized.
    /// </summary>
    public void CreateScroller()
    {
        bool isFirst = false;
        // Whether the key already exists tells if the scroller was configured before; the null
        // placeholder is replaced on the next line.
        if (!scrollableConfigurationsByTab.ContainsKey(CustomizationTabs.Clubs))
        {
            scrollableConfigurationsByTab.Add(CustomizationTabs.Clubs, null);
            isFirst = true;
        }

        scrollableConfigurationsByTab[CustomizationTabs.Clubs] = new List<ScrollableAreaConfiguration>();
        // Three areas, for (TerrainType)0 to (TerrainType)2; each area's name is the enum name,
        // which the signals later use to find the area.
        for (int i = 0; i <= 2; i++)
        {
            ScrollableAreaConfiguration conf = new ScrollableAreaConfiguration();
            conf.Prefab = GetByTab(CustomizationTabs.Clubs).scrollableAreaPrefab;
            conf.Name = ((TerrainType)i).ToString();
            conf.Data = (TerrainType)i;
            conf.Spacing = spacing;
            scrollableConfigurationsByTab[CustomizationTabs.Clubs].Add(conf);
        }

        //if this has never been configured...
        if (isFirst)
        {
            GetByTab(CustomizationTabs.Clubs).royaleScrollerRef.Configure(scrollableConfigurationsByTab[CustomizationTabs.Clubs]);
        }
        else
        {
            GetByTab(CustomizationTabs.Clubs).royaleScrollerRef.RefreshData(scrollableConfigurationsByTab[CustomizationTabs.Clubs]);
        }

        // Scrolls the clubs content back to its start.
        GetByTab(CustomizationTabs.Clubs).royaleScrollerRef.MyScrollerContent.anchoredPosition = Vector2.zero;


        bool effectsIsFirst = false;
        if (!scrollableConfigurationsByTab.ContainsKey(CustomizationTabs.Effects))
        {
            effectsIsFirst = true;
            scrollableConfigurationsByTab.Add(CustomizationTabs.Effects, null);
        }

        scrollableConfigurationsByTab[CustomizationTabs.Effects] = new List<ScrollableAreaConfiguration>();
        ScrollableAreaConfiguration conf2 = new ScrollableAreaConfiguration();
        // The skins area takes its prefab from the Skins section, while the trail and hole effect
        // areas use the Effects section's prefab.
        conf2.Prefab = GetByTab(CustomizationTabs.Skins).scrollableAreaPrefab;
        conf2.Name = CharacterCustomizationModelSO.EquipmentUIGroups.skins.ToString();
        conf2.Data = CharacterCustomizationModelSO.EquipmentUIGroups.skins;
        conf2.Spacing = spacing;
        scrollableConfigurationsByTab[CustomizationTabs.Effects].Add(conf2);

        conf2 = new ScrollableAreaConfiguration();
        conf2.Prefab = GetByTab(CustomizationTabs.Effects).scrollableAreaPrefab;
        conf2.Name = CharacterCustomizationModelSO.EquipmentUIGroups.ballTrail.ToString();
        conf2.Data = CharacterCustomizationModelSO.EquipmentUIGroups.ballTrail;
        conf2.Spacing = spacing;
        scrollableConfigurationsByTab[CustomizationTabs.Effects].Add(conf2);

        conf2 = new ScrollableAreaConfiguration();
        conf2.Prefab = GetByTab(CustomizationTabs.Effects).scrollableAreaPrefab;
        conf2.Name = CharacterCustomizationModelSO.EquipmentUIGroups.holeEffect.ToString();
        conf2.Data = CharacterCustomizationModelSO.EquipmentUIGroups.holeEffect;
        conf2.Spacing = spacing;
        scrollableConfigurationsByTab[CustomizationTabs.Effects].Add(conf2);
    }

    #region Signals

    /// <summary>
    /// Brings the area for the released equipped club to the top of the clubs scroller, unless it
    /// is already first. StopAllCoroutines also cancels a pending FakeScrollDelayed or
    /// DelayedForceScroll before the animation restarts.
    /// </summary>
    public void Signal_EquippedClubReleased(int terrainType)
    {
        string clubs = ((TerrainType)terrainType).ToString();
        if (clubs.GetHashCode() == currentlyFirst) return;
        GetByTab(CustomizationTabs.Clubs).royaleScrollerRef.SetAsFirstSibling(clubs);
        currentlyFirst = clubs.GetHashCode();
        // Moving the area to first sibling would push the selector below it, so the selector is
        // put back in front.
        TabsSelectorTransform.SetAsFirstSibling();
        StopAllCoroutines();
        StartCoroutine(FakeEnterSectionAnimation());
    }

    /// <summary>
    /// Same flow as Signal_EquippedClubReleased for the effects scroller, and it also reports the
    /// group's tab to analytics.
    /// </summary>
    public void Signal_EquippedItemReleased(int equipmentType)
    {
        string clubs = ((CharacterCustomizationModelSO.EquipmentUIGroups)equipmentType).ToString();
        if (clubs.GetHashCode() == currentlyFirst) return;

        GetByTab(CustomizationTabs.Effects).royaleScrollerRef.SetAsFirstSibling(clubs);
        currentlyFirst = clubs.GetHashCode();
        TabsSelectorTransform.SetAsFirstSibling();

        GolfAnalytics.Instance.OnCustomizationEnter(ConvertGroupToCustomizationTabs((CharacterCustomizationModelSO.EquipmentUIGroups)equipmentType));
        StopAllCoroutines();
        StartCoroutine(FakeEnterSectionAnimation());
    }

    /// <summary>
    /// Maps an equipment group to the tab reported to analytics; ballTrail goes to Trails,
    /// holeEffect to Effects, and skins or any other value to Skins.
    /// </summary>
    private CustomizationTabs ConvertGroupToCustomizationTabs(CharacterCustomizationModelSO.EquipmentUIGroups equipmentType)
    {
        switch (equipmentType)
        {
            case CharacterCustomizationModelSO.EquipmentUIGroups.ballTrail:
                return CustomizationTabs.Trails;
            case CharacterCustomizationModelSO.EquipmentUIGroups.skins:
                return CustomizationTabs.Skins;
            case CharacterCustomizationModelSO.EquipmentUIGroups.holeEffect:
                return CustomizationTabs.Effects;
            default:
                return CustomizationTabs.Skins;
        }
    }

    /// <summary>
    /// Switches to the clubs tab; returns early if it is already selected. It hides every other
    /// section, resets the scroller to its first area, and records Grass as current, so a later
    /// Grass release signal is ignored. It then moves the selector into this scroller and shows the
    /// equipped clubs panel instead of the items panel.
    /// </summary>
    public void Signal_ClubsRelease()
    {
        CustomizationSectionsData selected = GetByTab(CustomizationTabs.Clubs);
        if (selected.IsSelected()) return;

        ClubsText.color = SelectedColor;
        BallsText.color = UnSelectedColor;

        for (int i = 0; i < sectionsData.Count; i++)
        {
            if (!sectionsData[i].Equals(selected))
            {
                sectionsData[i].container.SetActive(false);
                sectionsData[i].SetSelected(false);
            }
        }

        selected.royaleScrollerRef.MyScrollerContent.anchoredPosition = Vector2.zero;
        selected.royaleScrollerRef.SetAsFirstSibling(0);
        currentlyFirst = TerrainType.Grass.ToString().GetHashCode();
        selected.container.SetActive(true);
        selected.SetSelected(true);
        // The selector is reparented into the active scroller's content so it scrolls with the
        // areas; SetAsFirstSibling keeps it above them.
        TabsSelectorTransform.SetParent(selected.royaleScrollerRef.MyScrollerContent);
        TabsSelectorTransform.SetAsFirstSibling();
        // The forced scroll to the area waits for the end of the frame.
        StartCoroutine(DelayedForceScroll(selected.royaleScrollerRef, TerrainType.Grass.ToString()));
        GolfAnalytics.Instance.OnCustomizationTabChange(CustomizationTabs.Clubs);

        if (!EquippedClubsGO.activeSelf)
            EquippedClubsGO.SetActive(true);
        if (EquippedItemsGo.activeSelf)
            EquippedItemsGo.SetActive(false);
    }

    /// <summary>
    /// Switches to the skins/effects tab in the same way as Signal_ClubsRelease. The scroller is
    /// configured here on first use with the list built by CreateScroller. The dictionary indexer
    /// throws if CreateScroller has not run, which InvokeShowStart ensures.
    /// </summary>
    public void Signal_EffectsRelease()
    {
        CustomizationSectionsData selected = GetByTab(CustomizationTabs.Effects);
        if (selected.IsSelected()) return;

        ClubsText.color = UnSelectedColor;
        BallsText.color = SelectedColor;

        for (int i = 0; i < sectionsData.Count; i++)
        {
            if (!sectionsData[i].Equals(selected))
            {
                sectionsData[i].container.SetActive(false);
                sectionsData[i].SetSelected(false);
            }
        }

        if (!selected.IsInitialized())
        {
            selected.royaleScrollerRef.Configure(scrollableConfigurationsByTab[CustomizationTabs.Effects]);
        }

        selected.royaleScrollerRef.MyScrollerContent.anchoredPosition = Vector3.zero;

        selected.royaleScrollerRef.SetAsFirstSibling(0);

        // Skins is the first area of this tab, so it is recorded as the one shown first.
        currentlyFirst = CharacterCustomizationModelSO.EquipmentUIGroups.skins.ToString().GetHashCode();

        selected.container.SetActive(true);
        selected.SetSelected(true);
        TabsSelectorTransform.SetParent(selected.royaleScrollerRef.MyScrollerContent);
        TabsSelectorTransform.SetAsFirstSibling();
        StartCoroutine(DelayedForceScroll(selected.royaleScrollerRef, CharacterCustomizationModelSO.EquipmentUIGroups.skins.ToString()));

        if (EquippedClubsGO.activeSelf)
            EquippedClubsGO.SetActive(false);
        if (!EquippedItemsGo.activeSelf)
            EquippedItemsGo.SetActive(true);

        GolfAnalytics.Instance.OnCustomizationTabChange(CustomizationTabs.Skins);
    }

    /// <summary>
    /// The clubs badge counts possible club upgrades plus new club products. The Skins case does
    /// nothing, since skins are counted inside the Effects badge.
    /// </summary>
    public void RequestCounterUpdate(CustomizationTabs tab)
    {
        switch (tab)
        {
            case CustomizationTabs.Clubs:
                SetCounterForType(CustomizationTabs.Clubs, Manager<ClubsManager>.Instance.GetPossibleClubsUpgradeCount() + CountClubs());
                break;
            case CustomizationTabs.Skins:
                //this is really not used as we are showing the skins as part of the trails
                break;
            case CustomizationTabs.Effects:
                SetCounterForType(CustomizationTabs.Effects, CountEffects());
                break;
        }
    }

    public void RequestEquippedClubUpdate()
    {
        UpdateEquippedClubs();
    }

    public void RequestEquippedItemsUpdate()
    {
        UpdateEquippedItems();
    }

    /// <summary>
    /// Finds every equipped slot holding a club with the same ID as the given item and tells it to
    /// run its remote upgrade.
    /// </summary>
    public void RequestEquippedClubUpgrade(UIClubItem clubItem)
    {
        for (int i = 0; i < EquippedClubs.Count; i++)
        {
            if (EquippedClubs[i].ClubObj.ID == clubItem.ClubObj.ID)
            {
                EquippedClubs[i].Signal_UpgradeClubRemote();
            }
        }
    }
    #endregion
    #region UTILITY

    //this way if we add/remove tabs, order does not really matter.
    private CustomizationSectionsData GetByTab(CustomizationTabs tab)
    {
        //cheap as O(n)
        for (int i = 0; i < sectionsData.Count; i++)
        {
            // Linear search; if two entries share a tabType, the first one wins.
            if (sectionsData[i].tabType == tab) return sectionsData[i];
        }
        //this should never happen... if does, show 1st
        return sectionsData[0];
    }

    /// <summary>
    /// Raised through EquippedClubUpgraded when an equipped club slot reports an upgrade click
    /// while the page is shown.
    /// </summary>
    public System.Action<UIClubItem> OnEquippedClubUpgrade;

    /// <summary>
    /// Sets the selector height to initial height plus EnterAnimationOffset, then eases it each
    /// frame using that value and -EnterAnimationOffset over EnterAnimationTime. Example: initial
    /// height 100 and offset 150 start at 250 and end at 100. The local finalWidth holds a height.
    /// </summary>
    IEnumerator FakeEnterSectionAnimation()
    {
        //coroutine
        float time = 0;
        float finalWidth = initialTabSectionSize.y + EnterAnimationOffset;
        TabsSelectorTransform.sizeDelta = new Vector2(initialTabSectionSize.x, finalWidth);
        while (time <= EnterAnimationTime)
        {
            float newHeight = DALTETECEasing.EaseOutCubic(time, finalWidth, -EnterAnimationOffset, EnterAnimationTime);
            TabsSelectorTransform.sizeDelta = new Vector2(initialTabSectionSize.x, newHeight);
            time += Time.deltaTime;
            yield return null;
        }
        // The last eased frame may stop short of the end value, so the exact initial size is set
        // once the loop ends.
        TabsSelectorTransform.sizeDelta = initialTabSectionSize;
    }

    /// <summary>
    /// Startup path used when AreaToBeShownAtStartUp is set. It waits one fixed update, so it runs
    /// after InvokeShowStart has reparented the selector. It then brings the named area to the top
    /// of the clubs scroller and plays the enter animation.
    /// </summary>
    IEnumerator FakeScrollDelayed()
    {
        yield return new WaitForFixedUpdate();
        string dest = AreaToBeShownAtStartUp;
        GetByTab(CustomizationTabs.Clubs).royaleScrollerRef.SetAsFirstSibling(dest);
        currentlyFirst = dest.GetHashCode();
        TabsSelectorTransform.SetAsFirstSibling();
        StartCoroutine(FakeEnterSectionAnimation());
    }

    /// <summary>
    /// Waits for the end of the frame before asking the scroller to scroll to the named area.
    /// </summary>
    IEnumerator DelayedForceScroll(UIRoyaleScroller royale, string area)
    {
        yield return new WaitForEndOfFrame();
        royale.ForceOnScrollOnArea(area);
    }

    /// <summary>
    /// Refreshes both badges in one step; uses the same counts as RequestCounterUpdate.
    /// </summary>
    private void ParseCountFeedback()
    {
        SetCounterForType(CustomizationTabs.Clubs, Manager<ClubsManager>.Instance.GetPossibleClubsUpgradeCount() + CountClubs());
        SetCounterForType(CustomizationTabs.Effects, CountEffects());
    }

    /// <summary>
    /// Shows the tab's badge with the count when it is above zero; zero or a negative value hides
    /// it and leaves its text unchanged.
    /// </summary>
    private void SetCounterForType(CustomizationTabs tab, int count)
    {
        CustomizationSectionsData tabData = GetByTab(tab);
        if (count > 0)
        {
            if (!tabData.counterGO.activeSelf)
                tabData.counterGO.SetActive(true);
            tabData.tfCount.text = count.ToString();
        }
        else
        {
            if (tabData.counterGO.activeSelf)
                tabData.counterGO.SetActive(false);
        }
    }


    /// <summary>
    /// Counts new ball trails and hole effects, then adds new skins from CountSkins, so the Effects
    /// badge covers the whole skins/effects tab. AddRange appends hole effects to the list returned
    /// for trails before counting.
    /// </summary>
    private int CountEffects()
    {
        UserProducts userProducts = PlayerData.Instance.UserProducts;
        List<CustomizationItemData> trails = Manager<CharacterCustomizationManager>.Get().GetFilteredItems(CharacterFilterFlag.Ball, CharacterCustomizationModelSO.EquipmentUIGroups.ballTrail);
        int newTrails = 0;

        trails.AddRange(Manager<CharacterCustomizationManager>.Get().GetFilteredItems(CharacterFilterFlag.Ball, CharacterCustomizationModelSO.EquipmentUIGroups.holeEffect));
        for (int i = 0; i < trails.Count; i++)
        {
            if (userProducts.IsNewItem(trails[i].ID))
            {
                newTrails++;
            }
        }

        return newTrails + CountSkins();
    }

    /// <summary>
    /// Counts new product IDs that are clubs or club quantities; an ID matching both checks is
    /// counted once.
    /// </summary>
    private int CountClubs()
    {
        int newClubsQ = 0;
        List<int> newItems = PlayerData.Instance.UserProducts.GetNewItemsList();
        for (int i = 0; i < newItems.Count; i++)
        {
            if (ProductIdsMapper.ProductIsClub(newItems[i]) || ProductIdsMapper.ProductIsClubQuantity(newItems[i])) newClubsQ++;
        }
        return newClubsQ;
    }

    private int CountSkins()
    {
        UserProducts userProducts = PlayerData.Instance.UserProducts;
        List<CustomizationItemData> skins = Manager<CharacterCustomizationManager>.Get().GetFilteredItems(CharacterFilterFlag.Ball, CharacterCustomizationModelSO.EquipmentUIGroups.skins);
        int newSkins = 0;
        for (int i = 0; i < skins.Count; i++)
        {
            if (userProducts.IsNewItem(skins[i].ID))
            {
                newSkins++;
            }
        }
        return newSkins;
    }

    #endregion

    #region CLUBS

    /// <summary>
    /// Handler for ClubsManager.OnClubDataUpdate while the page is shown; only the clubs badge is
    /// refreshed, and the club argument is not used.
    /// </summary>
    private void OnClubUpgradeSuccessfully(Club c)
    {
        RequestCounterUpdate(CustomizationTabs.Clubs);
    }

    /// <summary>
    /// Slot i shows the equipped club for (TerrainType)i; when there is none, the slot keeps its
    /// previous setup. The locked check runs after Setup, so a locked terrain type always ends in
    /// the locked look.
    /// </summary>
    private void UpdateEquippedClubs()
    {
        for (int i = 0; i < EquippedClubs.Count; i++)
        {
            Club equippedClub = Manager<ClubsManager>.Instance.GetEquippedClubForTerrainType((TerrainType)i);
            if (equippedClub != null)
            {
                EquippedClubs[i].Setup(equippedClub, false);
            }

            if (!Manager<ClubsManager>.Instance.IsClubTypeUnlocked((TerrainType)i))
            {
                EquippedClubs[i].SetupForEquippedLocked();
            }
        }
    }

    /// <summary>
    /// Reads the equipped item IDs from customization slot 1 and, for each bag slot, scans them for
    /// an item whose type ID matches that slot. If several match, the last one scanned is shown; if
    /// none match, the slot is left as it was.
    /// </summary>
    private void UpdateEquippedItems()
    {
        List<int> equippedItems = Manager<PlayerCustomizationDataManager>.Get().GetCustomizationHandlerForSlot(1).GetEquippedItems();
        for (int i = 0; i < EquippedItems.Count; i++)
        {
            foreach (int equippedItemID in equippedItems)
            {
                CustomizationItemData itemData = Manager<CharacterCustomizationManager>.Get().GetCustomizationItem(equippedItemID);
                if (itemData.Type.ID == typeIds[i])
                {
                    EquippedItems[i].Setup(itemData);
                }
            }
        }
    }

    /// <summary>
    /// Forwards an equipped slot's upgrade click to OnEquippedClubUpgrade subscribers, if any.
    /// </summary>
    private void EquippedClubUpgraded(UIClubItem clubItem)
    {
        if (OnEquippedClubUpgrade != null)
        {
            OnEquippedClubUpgrade(clubItem);
        }
    }
    #endregion

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        if (header == null)
        {
            header = UIManager.Instance.Get<UIHeader>();
        }

        header.SetupLayout(UIHeader.Layout.ShowPageName);
        header.SetPageDescriptionText(LocalizationManager.Instance.GetLocaleString("menu_customize"));

        // CreateScroller runs before any tab is selected, so Signal_EffectsRelease can find its
        // configuration.
        CreateScroller();

        initialTabSectionSize = TabsSelectorTransform.sizeDelta;

        // Paired with the removal in InvokeHideEnd; without that, each show would add another
        // handler and refresh the badge several times.
        Manager<ClubsManager>.Instance.OnClubDataUpdate += OnClubUpgradeSuccessfully;

        if (footer == null)
        {
            footer = UIManager.Instance.Get<UIFooter>();
        }

        if (!footer.gameObject.activeSelf)
        {
            UIManager.Instance.Show<UIFooter>();
        }

        footer.SelectButton(FooterButtonIds.CUSTOMIZE);

        // Paired with the removal in InvokeHideEnd so each slot holds one handler at a time.
        for (int i = 0; i < EquippedClubs.Count; i++)
        {
            EquippedClubs[i].OnUpgradeClick += EquippedClubUpgraded;
        }

        ClubsText.text = LocalizationManager.Instance.GetLocaleString("equipment_category_clubs");
        BallsText.text = LocalizationManager.Instance.GetLocaleString("customizations_category_skins");
        YourBagText.text = LocalizationManager.Instance.GetLocaleString("customize_your_bag");

        UpdateEquippedClubs();
        UpdateEquippedItems();
        if (!EquippedClubsGO.activeSelf)
            EquippedClubsGO.SetActive(true);
        if (EquippedItemsGo.activeSelf)
            EquippedItemsGo.SetActive(false);

        // Every section is hidden and unselected first, so only the clubs section is active after
        // the lines below.
        for (int i = 0; i < sectionsData.Count; i++)
        {
            sectionsData[i].container.SetActive(false);
            sectionsData[i].SetSelected(false);
        }

        ParseCountFeedback();

        ClubsText.color = SelectedColor;
        BallsText.color = UnSelectedColor;
        GetByTab(CustomizationTabs.Clubs).container.SetActive(true);
        GetByTab(CustomizationTabs.Clubs).SetSelected(true);

        // With a start area, FakeScrollDelayed handles the scroll a fixed update later and
        // DelayedForceScroll below is skipped. Without one, the first area goes to the top and
        // Grass is recorded as current.
        if (!string.IsNullOrEmpty(AreaToBeShownAtStartUp))
        {
            StartCoroutine(FakeScrollDelayed());
        }
        else
        {
            GetByTab(CustomizationTabs.Clubs).royaleScrollerRef.SetAsFirstSibling(0);

            currentlyFirst = TerrainType.Grass.ToString().GetHashCode();
        }

        TabsSelectorTransform.SetParent(GetByTab(CustomizationTabs.Clubs).royaleScrollerRef.MyScrollerContent);
        TabsSelectorTransform.SetAsFirstSibling();
        if (string.IsNullOrEmpty(AreaToBeShownAtStartUp))
        {
            StartCoroutine(DelayedForceScroll(GetByTab(CustomizationTabs.Clubs).royaleScrollerRef, TerrainType.Grass.ToString()));
        }

        GolfAnalytics.Instance.OnCustomizationEnter(CustomizationTabs.Clubs);

    }

    /// <summary>
    /// Undoes the subscriptions made in InvokeShowStart and releases the new-item flags after they
    /// have been counted for the badges. It resets both scrollers to their first area and clears
    /// AreaToBeShownAtStartUp, so the next show starts at Grass unless it is set again.
    /// </summary>
    protected override void InvokeHideEnd()
    {
        for (int i = 0; i < EquippedClubs.Count; i++)
        {
            EquippedClubs[i].OnUpgradeClick -= EquippedClubUpgraded;
        }
        Manager<ClubsManager>.Instance.OnClubDataUpdate -= OnClubUpgradeSuccessfully;

        currentlyFirst = TerrainType.Grass.ToString().GetHashCode();

        PlayerData.Instance.UserProducts.FreeNewItems();

        GetByTab(CustomizationTabs.Clubs).royaleScrollerRef.SetAsFirstSibling(0);
        GetByTab(CustomizationTabs.Effects).royaleScrollerRef.SetAsFirstSibling(0);

        AreaToBeShownAtStartUp = string.Empty;
        base.InvokeHideEnd();
    }

    #region AUDIO


    public override void PlayHideSound()
    {
        base.PlayHideSound();
    }

    public override void PlayShowSound()
    {
        //do not play sound in this page, is being spanned across too many pages and when they end up front out of sync and badly
    }

    #endregion
}
