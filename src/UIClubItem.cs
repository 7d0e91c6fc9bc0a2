/*
 * Shows one club as a UI card and animates its experience and upgrades. Setup and SetupForDeal
 * fetch the club from ClubsManager and its rarity styling. SetupStatus then draws the level, the
 * experience count and bar, the terrain colours, the lock and equipped state and the upgrade
 * controls, and SetupStats fills three five-pip stat rows. AddExp counts experience up one point
 * at a time, and UpgradingClub plays the level-up sequence once ClubsManager stops reporting
 * WaitingUpdateData. Both coroutines share currentQ, which holds the count on screen, and the
 * upgradingClub and addingExp flags, which make AnimateExpFromCurrentToActual wait until they
 * finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DALTETEC.Core.Animations;
using DALTETEC.Core.Log;
using DALTETEC.Core.Utils;

public class UIClubItem : MonoBehaviour
{
    /// <summary>
    /// IsInShop only shifts the currency icon when the upgrade cost is shown. IsSectionPlaceholder
    /// keeps the equipped marker hidden even when the club is equipped.
    /// </summary>
    public bool IsInShop;
    public bool IsToken;
    public bool IsSectionPlaceholder;
    /// <summary>
    /// Set by Setup and SetupForDeal to the instance ClubsManager returns for the passed club's
    /// config Id, so later reads see the manager's data.
    /// </summary>
    public Club ClubObj { get; set; }
    /// <summary>
    /// OnClick fires at the end of Signal_OnEquipRelease, after the item has been redrawn.
    /// OnUpgradeClick fires after an upgrade request has been sent.
    /// </summary>
    public Action<UIClubItem> OnClick;
    public Action<UIClubItem> OnUpgradeClick;

    [HideInInspector]
    public int IndexInScroller;

    [SerializeField] private ParticleSystem UpgradeFX;
    [SerializeField] private Animation LevelAnim;
    [SerializeField] private Animation UpgradeBtnEnterAnim;
    [SerializeField] private Image IcoImage;
    [SerializeField] private Image ExpCircle;
    [SerializeField] private Image ExpBar;
    [SerializeField] private Image ExpBarBg;
    [SerializeField] private Image rarityBgPremium;
    [SerializeField] private Image rarityBgVip;
    [SerializeField] private Image bg;
    [SerializeField] private Image top;
    [SerializeField] private Image left;
    [SerializeField] private Image CurrencyIcon;
    [SerializeField] private Text TfLevel;
    [SerializeField] private Text TfName;
    [SerializeField] private Text TfExp;
    [SerializeField] private Text TfUpgradeButtonLabel;
    [SerializeField] private Text TfUpgradeButtonCost;
    [SerializeField] private Text TfUnlockLabel;
    [SerializeField] private Text TfEquippedLabel;
    [SerializeField] private Text TfLockedLabel;
    [SerializeField] private Text TfNewLabel;
    [SerializeField] private Transform Stat1;
    [SerializeField] private Transform Stat2;
    [SerializeField] private Transform Stat3;
    [SerializeField] private Transform EfcPerkStartPos;
    [SerializeField] private CanvasGroup BarLightFX;
    [SerializeField] private CanvasGroup UpgradeGO;
    [SerializeField] private CanvasGroup UpgradeButton;
    [SerializeField] private GameObject LockedObj;
    [SerializeField] private GameObject EquippedObj;
    [SerializeField] private GameObject IsNewGO;
    [SerializeField] private CanvasGroup upgradeArrow;
    [SerializeField] private GameObject rarityContainerPremium;
    [SerializeField] private GameObject rarityContainerVip;

    [Header("Shared attributes")]
    [SerializeField] private Sprite QuadUpgradableBar;
    [SerializeField] private Sprite QuadNotUpgradableBar;
    [SerializeField] private Sprite UpgradableBar;
    [SerializeField] private Sprite NotUpgradableBar;

    /// <summary>
    /// SetupForCard deactivates these objects and skips null entries.
    /// </summary>
    public List<GameObject> ElementsToHideForCard = new List<GameObject>();

    /// <summary>
    /// When the club is locked, these colours tint TfUnlockLabel by terrain.
    /// </summary>
    public Color LockedGrassColor = Color.white;
    public Color LockedSandColor = Color.white;
    public Color LockedIceColor = Color.white;

    private Color BarColor = new Color32(106, 232, 96, 255);
    /// <summary>
    /// SetupStatus sets this from the terrain styling, and SetupStats and ToggleUpgradeUi read it.
    /// It is only current after SetupStatus has run for this club; an unknown terrain keeps the
    /// previous value.
    /// </summary>
    private Color statsPinFillColor = Color.white;

    private Text tfStat1Label;
    private Text tfStat2Label;
    private Text tfStat3Label;

    /// <summary>
    /// The experience count currently on screen. SetupStatus resets it from the club, AddExp
    /// advances it one point per step, and AnimateExpFromCurrentToActual animates the gap between
    /// it and the live count.
    /// </summary>
    private int currentQ = 0;
    /// <summary>
    /// Guards the one-time lookup of the three stat label Text components in Setup.
    /// </summary>
    private bool initialized = false;

    /// <summary>
    /// upgradingClub is true while UpgradingClub runs. canUpgradeButton goes false on an upgrade
    /// tap and true again at the end of UpgradingClub, so repeated taps cannot send a second
    /// request in the meantime.
    /// </summary>
    private bool upgradingClub = false;
    private bool canUpgradeButton = true;

    /// <summary>
    /// Styling record looked up by the club's rarity name. It holds per-terrain colours and
    /// background sprites.
    /// </summary>
    private UIClubsCategoryData clubCategoryData;
    /// <summary>
    /// Set by SetupForCard. While it is non-null, SetupStatus treats the club as unlocked, and
    /// Signal_OnEquipRelease toggles equipping itself.
    /// </summary>
    private UICardClubItem cardClubItem;

    /// <summary>
    /// usePrevExp shows the previous experience count and holds back the upgrade controls, so that
    /// a later AddExp can animate the gain. forceUnlocked previews a level-0 club as level 1.
    /// </summary>
    public void Setup(Club _Club, bool usePrevExp = false, bool forceUnlocked = false)
    {
        ClubObj = Manager<ClubsManager>.Instance.GetClub(_Club.Config.Id);
        clubCategoryData = DatabaseHandler.GetDatabaseOfType<UIClubsCategoryDataBase>().Get<UIClubsCategoryData>(ClubObj.Config.Rarity.ToString());

        hasUpdated = !usePrevExp;
        // Runs only on the first Setup. Each Stat transform needs a child named "tfStatLabel" that
        // has a Text component, or SetupStats will hit a null label.
        if (!initialized)
        {
            tfStat1Label = Stat1.Find("tfStatLabel").GetComponent<Text>();
            tfStat2Label = Stat2.Find("tfStatLabel").GetComponent<Text>();
            tfStat3Label = Stat3.Find("tfStatLabel").GetComponent<Text>();

            initialized = true;
        }

        // Clears leftover particles when this item is reused for another club.
        UpgradeFX.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);

        TfUpgradeButtonLabel.text = LocalizationManager.Instance.GetLocaleString("stat_upgrade");

        // Rewinds and stops the level animation so that it does not continue from an earlier
        // upgrade.
        LevelAnim.Reset();
        LevelAnim.Stop();

        upgradingClub = false;

        addingExp = false;

        // SetupStatus must come before SetupStats because it sets statsPinFillColor for the
        // current terrain.
        SetupStatus(usePrevExp, forceUnlocked);
        SetupStats(forceUnlocked);
    }

    /// <summary>
    /// Stops every coroutine on this item, so any running AddExp or UpgradingClub is cut short, and
    /// clears both busy flags so deferred requests are not left waiting. forceShowAnim is passed to
    /// ToggleUpgradeUi to play the ready sound and the button entrance animation.
    /// </summary>
    public void SetupStatus(bool usePrevExp = false, bool forceUnlocked = false, bool forceShowAnim = false)
    {
        StopAllCoroutines();
        upgradingClub = false;
        addingExp = false;

        // currentQ always takes the current count, while the quantity displayed below may be the
        // previous one when usePrevExp is set.
        currentQ = ClubObj.getQuantity();

        if (IsNewGO != null)
        {
            if (PlayerData.Instance.UserProducts.IsNewItem(ClubObj.ID))
            {
                IsNewGO.SetActive(true);

                if (TfNewLabel != null)
                {
                    TfNewLabel.text = LocalizationManager.Instance.GetLocaleString("label_new").ToUpper();
                }
            }
            else
            {
                IsNewGO.SetActive(false);
            }
        }

        canUpgradeButton = true;

        int quantity = ClubObj.getQuantity(usePrevExp);
        int totalQuantity = ClubObj.getQuantityForTheNextLevel();
        // A level-0 club shown as forced unlocked takes its requirement from
        // getQuantityForTheNextLevel(1), which matches the "1" shown as its level.
        totalQuantity = (ClubObj.Level == 0 && forceUnlocked) ? ClubObj.getQuantityForTheNextLevel(1) : totalQuantity;

        if (upgradeArrow != null)
        {
            upgradeArrow.transform.localScale = Vector3.one;
        }

        if (UpgradeGO != null)
        {
            UpgradeGO.alpha = 0;
        }

        if (TfLevel != null)
        {
            TfLevel.color = Color.white;
        }

        TfExp.color = Color.white;

        // Makes the parent's CanvasGroup visible and raycast-blocking. ToggleCanvasGroup ignores a
        // missing group.
        ToggleCanvasGroup((base.transform.parent as RectTransform).GetComponent<CanvasGroup>(), true);

        if (ClubObj != null)
        {
            // Level and experience text start transparent and are made visible at the end only if
            // the club counts as unlocked.
            TfExp.color = Color.clear;
            if (TfLevel != null)
            {
                TfLevel.color = Color.clear;
            }

            IcoImage.sprite = ClubObj.GetClubIconForUi();

            // Negative counts show as zero: quantity -3 with a requirement of 10 reads "0/10". At
            // max level the localized max label replaces the count.
            TfExp.text = (ClubObj.Level == ClubObj.Config.MaxLevel) ? LocalizationManager.Instance.GetLocaleString("stats_max") : (Mathf.Clamp(quantity, 0, int.MaxValue).ToString() + "/" + totalQuantity);
            if (TfLevel != null)
            {
                TfLevel.text = (ClubObj.Level == 0 && forceUnlocked == true) ? "1" : ClubObj.Level.ToString();
            }

            Color Title = Color.white;
            Color BarEmptyColor = Color.white;
            Color TopColor = Color.white;
            Color LeftColor = Color.white;
            Color ExpOutlineColor = Color.white;

            // Only the three known terrains change the colours. Any other terrain keeps white, the
            // current background sprite and the previous pin fill colour.
            if (ClubObj.Config.Terrain == TerrainType.Grass)
            {
                Title = clubCategoryData.GrassTitleOutline;
                statsPinFillColor = clubCategoryData.GrassStatsPinFillColor;
                BarEmptyColor = clubCategoryData.GrassEmptyBarColor;
                TopColor = clubCategoryData.GrassTopColor;
                LeftColor = clubCategoryData.GrassLeftColor;
                ExpOutlineColor = clubCategoryData.GrassExpOutlineColor;

                bg.sprite = clubCategoryData.GrassBgSprite;
            }
            else if (ClubObj.Config.Terrain == TerrainType.Sand)
            {
                Title = clubCategoryData.SandTitleOutline;
                statsPinFillColor = clubCategoryData.SandStatsPinFillColor;
                BarEmptyColor = clubCategoryData.SandEmptyBarColor;
                TopColor = clubCategoryData.SandTopColor;
                LeftColor = clubCategoryData.SandLeftColor;
                ExpOutlineColor = clubCategoryData.SandExpOutlineColor;

                bg.sprite = clubCategoryData.SandBgSprite;
            }
            else if (ClubObj.Config.Terrain == TerrainType.Ice)
            {
                Title = clubCategoryData.IceTitleOutline;
                statsPinFillColor = clubCategoryData.IceStatsPinFillColor;
                BarEmptyColor = clubCategoryData.IceEmptyBarColor;
                TopColor = clubCategoryData.IceTopColor;
                LeftColor = clubCategoryData.IceLeftColor;
                ExpOutlineColor = clubCategoryData.IceExpOutlineColor;

                bg.sprite = clubCategoryData.IceBgSprite;
            }

            if (TfName != null)
            {
                TfName.text = LocalizationManager.Instance.GetLocaleString(ClubObj.Config.Tag + "_name");
                TfName.GetComponent<Outline>().effectColor = Title;
            }

            ExpBar.sprite = NotUpgradableBar;
            ExpBarBg.color = BarEmptyColor;

            TfExp.GetComponent<Outline>().effectColor = ExpOutlineColor;
            rarityBgPremium.color = LeftColor;
            rarityBgVip.color = LeftColor;
            top.color = TopColor;
            left.color = LeftColor;

            // Rarity none hides both rarity frames, premium shows the premium frame, and every
            // other rarity shows the vip frame.
            if (clubCategoryData.Rarity == CustomizationItemRarity.none)
            {
                rarityContainerPremium.SetActive(false);
                rarityContainerVip.SetActive(false);
            }
            else if (clubCategoryData.Rarity == CustomizationItemRarity.premium)
            {
                rarityContainerPremium.SetActive(true);
                rarityContainerVip.SetActive(false);
            }
            else
            {
                rarityContainerPremium.SetActive(false);
                rarityContainerVip.SetActive(true);
            }

            // Bar fill is quantity over requirement, clamped to 0..1: 7 of 10 scales the bar to
            // 0.7, and 15 of 10 caps it at 1. At max level the bar is always full.
            float value = Mathf.Clamp01((float)quantity / (float)totalQuantity);
            ExpBar.transform.localScale = new Vector3((ClubObj.Level < ClubObj.Config.MaxLevel) ? Mathf.Clamp01(value) : 1f, 1f, 1f);

            // Upgrade is offered only below max level, when the club reports it can level up, and
            // when the current count is shown rather than the previous one.
            bool canUpgrade = ClubObj.Level < ClubObj.Config.MaxLevel && ClubObj.CanLevelUp() && !usePrevExp;
            // ToggleUpgradeUi sets ExpBar's sprite itself; the branch below sets both bar sprites
            // for either case.
            ToggleUpgradeUi(canUpgrade, forceShowAnim);
            if (canUpgrade)
            {
                ExpBar.sprite = UpgradableBar;
                if (ExpCircle != null)
                {
                    ExpCircle.sprite = QuadUpgradableBar;
                }
            }
            else
            {
                ExpBar.sprite = NotUpgradableBar;
                if (ExpCircle != null)
                {
                    ExpCircle.sprite = QuadNotUpgradableBar;
                }
            }

            if (!ExpBar.gameObject.activeSelf)
            {
                ExpBar.gameObject.SetActive(true);
            }
            if (ExpCircle != null && !ExpCircle.gameObject.activeSelf)
            {
                ExpCircle.gameObject.SetActive(true);
            }

            if (TfEquippedLabel != null)
            {
                TfEquippedLabel.text = LocalizationManager.Instance.GetLocaleString("item_equipped").ToUpper();
            }

            if (!IcoImage.gameObject.activeSelf)
            {
                IcoImage.gameObject.SetActive(true);
            }
            if (Stat1 != null && !Stat1.transform.parent.gameObject.activeSelf)
            {
                Stat1.transform.parent.gameObject.SetActive(true);
            }

            // A club counts as unlocked if it and its terrain type are unlocked, if it is forced
            // unlocked, or if it sits in a card.
            bool unlocked = (ClubObj.IsUnLocked() && Manager<ClubsManager>.Instance.IsClubTypeUnlocked(ClubObj.Terrain)) || forceUnlocked || cardClubItem != null;
            UpdateEquippedStatus(unlocked);
            // When locked, the upgrade panel, its tap handler and the button are disabled, the
            // lock labels are filled in and tinted by terrain, and the stats block is hidden.
            if (!unlocked)
            {
                if (UpgradeGO != null)
                {
                    UpgradeGO.alpha = 0;
                }

                if (UpgradeButton != null)
                {
                    OnTapEvent localTap = UpgradeButton.GetComponent<OnTapEvent>();
                    if (localTap != null)
                    {
                        localTap.enabled = false;
                    }

                    ToggleCanvasGroup(UpgradeButton, false);
                }

                if (TfLockedLabel != null)
                {
                    TfLockedLabel.text = LocalizationManager.Instance.GetLocaleString("menu_locked");
                }

                if (TfUnlockLabel != null)
                {
                    TfUnlockLabel.text = LocalizationManager.Instance.GetLocaleString("equipment_locked");
                }

                if (ClubObj.Terrain == TerrainType.Grass)
                {
                    TfUnlockLabel.color = LockedGrassColor;
                }
                else if (ClubObj.Terrain == TerrainType.Sand)
                {
                    TfUnlockLabel.color = LockedSandColor;
                }
                else if (ClubObj.Terrain == TerrainType.Ice)
                {
                    TfUnlockLabel.color = LockedIceColor;
                }

                if (Stat1 != null)
                {
                    Stat1.transform.parent.gameObject.SetActive(false);
                }
            }

            // The individual stat rows follow the lock state only on layouts that have a
            // LockedObj.
            if (LockedObj != null)
            {
                LockedObj.SetActive(!unlocked);
                Stat1.gameObject.SetActive(unlocked);
                Stat2.gameObject.SetActive(unlocked);
                Stat3.gameObject.SetActive(unlocked);
            }

            if (TfLevel != null)
            {
                TfLevel.color = unlocked ? Color.white : Color.clear;
            }

            TfExp.color = unlocked ? Color.white : Color.clear;
        }
    }

    /// <summary>
    /// Same as Setup except that it does not cache the stat labels or call SetupStats, and it
    /// tolerates a missing LevelAnim. SetupStats can only work on this item if Setup has run on it
    /// before.
    /// </summary>
    public void SetupForDeal(Club _Club, bool usePrevExp = false, bool forceUnlocked = false)
    {
        ClubObj = Manager<ClubsManager>.Instance.GetClub(_Club.Config.Id);
        clubCategoryData = DatabaseHandler.GetDatabaseOfType<UIClubsCategoryDataBase>().Get<UIClubsCategoryData>(ClubObj.Config.Rarity.ToString());
        hasUpdated = !usePrevExp;
        UpgradeFX.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);

        if (LevelAnim != null)
        {
            LevelAnim.Reset();
            LevelAnim.Stop();
        }

        upgradingClub = false;

        addingExp = false;

        SetupStatus(usePrevExp, forceUnlocked);
    }

    /// <summary>
    /// Centres the item in its parent at 0.8 scale with a centred pivot, and stores the card so
    /// that later SetupStatus calls treat the club as unlocked. It does not redraw the item itself.
    /// </summary>
    public void SetupForCard(UICardClubItem cardClubItem)
    {
        this.cardClubItem = cardClubItem;

        if (LockedObj.activeSelf)
        {
            LockedObj.SetActive(false);
        }

        for (int i = 0, ii = ElementsToHideForCard.Count; i < ii; i++)
        {
            if (ElementsToHideForCard[i] != null)
            {
                ElementsToHideForCard[i].SetActive(false);
            }
        }

        base.transform.localPosition = Vector3.zero;
        base.transform.localScale = new Vector3(0.8f, 0.8f, 1.2f);
        base.transform.localRotation = Quaternion.identity;

        RectTransform transTrans = base.GetComponent<RectTransform>();

        transTrans.pivot = Vector2.one * 0.5f;
        transTrans.anchoredPosition = new Vector2(0f, 0f);
    }

    /// <summary>
    /// Replaces the club with a generic locked slot. The name becomes the terrain's card string
    /// (for example "card_" plus "grass"), and the icon and stats are hidden. ClubObj must already
    /// be set.
    /// </summary>
    public void SetupForEquippedLocked()
    {
        LockedObj.SetActive(true);
        TfName.text = LocalizationManager.Instance.GetLocaleString("card_" + ClubObj.Config.Terrain.ToString().ToLower());
        IcoImage.gameObject.SetActive(false);
        Stat1.transform.parent.gameObject.SetActive(false);
        if (TfLockedLabel != null)
        {
            TfLockedLabel.text = LocalizationManager.Instance.GetLocaleString("menu_locked");
        }

        if (TfUnlockLabel != null)
        {
            TfUnlockLabel.text = LocalizationManager.Instance.GetLocaleString("equipment_locked");
        }
    }

    /// <summary>
    /// Fills three rows of five pips: Stat1 shows power, Stat2 accuracy and Stat3 guideline. Each
    /// row needs "stat_tick_backgorund" and "stat_tick_active" children holding at least five
    /// Images each, or GetChild throws.
    /// </summary>
    private void SetupStats(bool forceUnlocked = false)
    {
        Color StatLabel = Color.white;
        Color EmptyCircleColors = Color.white;
        Color Title = Color.white;

        Transform quickTrans = Stat1.Find("stat_tick_backgorund").transform;
        // The background pips are coloured while EmptyCircleColors still holds its initial white.
        for (int i = 0; i < 5; i++)
        {
            Image quickImg = quickTrans.GetChild(i).GetComponent<Image>();
            quickImg.color = EmptyCircleColors;
        }

        quickTrans = Stat2.Find("stat_tick_backgorund").transform;
        for (int i = 0; i < 5; i++)
        {
            Image quickImg = quickTrans.GetChild(i).GetComponent<Image>();
            quickImg.color = EmptyCircleColors;
        }

        quickTrans = Stat3.Find("stat_tick_backgorund").transform;
        for (int i = 0; i < 5; i++)
        {
            Image quickImg = quickTrans.GetChild(i).GetComponent<Image>();
            quickImg.color = EmptyCircleColors;
        }

        // Terrain colours for the labels, the empty active pips and the label outlines. Unknown
        // terrains keep white.
        if (ClubObj.Config.Terrain == TerrainType.Grass)
        {
            StatLabel = clubCategoryData.GrassStatsTextColor;
            EmptyCircleColors = clubCategoryData.GrassStatsPinEmptyColor;
            Title = clubCategoryData.GrassTitleOutline;
        }
        else if (ClubObj.Config.Terrain == TerrainType.Sand)
        {
            StatLabel = clubCategoryData.SandStatsTextColor;
            EmptyCircleColors = clubCategoryData.SandStatsPinEmptyColor;
            Title = clubCategoryData.SandTitleOutline;
        }
        else if (ClubObj.Config.Terrain == TerrainType.Ice)
        {
            StatLabel = clubCategoryData.IceStatsTextColor;
            EmptyCircleColors = clubCategoryData.IceStatsPinEmptyColor;
            Title = clubCategoryData.IceTitleOutline;
        }

        // Pip i gets the fill colour when the stat value is greater than i, and the empty colour
        // otherwise. For accuracy 3, pips 0 to 2 are filled and pips 3 and 4 are empty.
        quickTrans = Stat2.Find("stat_tick_active").transform;
        for (int i = 0; i < 5; i++)
        {
            Image quickImg = quickTrans.GetChild(i).GetComponent<Image>();
            quickImg.color = statsPinFillColor;
            Color holderColor = quickImg.color;

            // A forced-unlocked level-0 club previews NextUpgradeAccuracy(0) instead of its
            // current value; the power and guideline rows do the same.
            int value = (ClubObj.Level == 0 && forceUnlocked == true) ? ClubObj.NextUpgradeAccuracy(0) : ClubObj.SkillAccuracy;
            if (value <= i)
            {
                holderColor = EmptyCircleColors;
            }

            quickImg.color = holderColor;
        }

        quickTrans = Stat1.Find("stat_tick_active").transform;
        for (int i = 0; i < 5; i++)
        {
            Image quickImg = quickTrans.GetChild(i).GetComponent<Image>();
            quickImg.color = statsPinFillColor;
            Color holderColor = quickImg.color;

            int value = (ClubObj.Level == 0 && forceUnlocked == true) ? ClubObj.NextUpgradePower(0) : ClubObj.SkillPower;
            if (value <= i)
            {
                holderColor = EmptyCircleColors;
            }

            quickImg.color = holderColor;
        }

        quickTrans = Stat3.Find("stat_tick_active").transform;
        for (int i = 0; i < 5; i++)
        {
            Image quickImg = quickTrans.GetChild(i).GetComponent<Image>();
            quickImg.color = statsPinFillColor;
            Color holderColor = quickImg.color;

            int value = (ClubObj.Level == 0 && forceUnlocked == true) ? ClubObj.NextUpgradeGuideline(0) : ClubObj.SkillGuideline;
            if (value <= i)
            {
                holderColor = EmptyCircleColors;
            }

            quickImg.color = holderColor;
        }

        tfStat2Label.text = LocalizationManager.Instance.GetLocaleString("stat_accuracy");
        tfStat1Label.text = LocalizationManager.Instance.GetLocaleString("stat_power");
        tfStat3Label.text = LocalizationManager.Instance.GetLocaleString("stat_guideline");

        tfStat1Label.color = StatLabel;
        tfStat2Label.color = StatLabel;
        tfStat3Label.color = StatLabel;

        tfStat1Label.GetComponent<Outline>().effectColor = Title;
        tfStat2Label.GetComponent<Outline>().effectColor = Title;
        tfStat3Label.GetComponent<Outline>().effectColor = Title;
    }

    /// <summary>
    /// A locked club never shows the equipped marker. Otherwise ClubsManager's counterpart
    /// PlayerCustomizationDataManager is asked through IsEquipped with first argument 2 and the
    /// club ID.
    /// </summary>
    public void UpdateEquippedStatus(bool unlocked = true)
    {
        if (!unlocked)
        {
            if (EquippedObj != null)
            {
                EquippedObj.SetActive(false);
            }

            return;
        }

        bool equipped = Manager<PlayerCustomizationDataManager>.Get().IsEquipped(2, ClubObj.ID);
        if (EquippedObj != null)
        {
            EquippedObj.SetActive(equipped && !IsSectionPlaceholder);
        }
    }

    /// <summary>
    /// Animates from the previous count to the current one. statQType -1 makes AddExp start at
    /// getQuantity(true). For example, a previous count of 4 and a current count of 7 count up
    /// through 5, 6 and 7.
    /// </summary>
    public void AnimateExpFromPrevToCurrent()
    {
        StartCoroutine(AddExp(ClubObj, ClubObj.Quantity - ClubObj.PrevQuantity, -1));
    }

    /// <summary>
    /// If an upgrade or experience animation is running, the request is deferred and the running
    /// one is not interrupted. Otherwise everything is stopped and AddExp animates from currentQ,
    /// so 5 on screen with 8 actual counts up 3 points.
    /// </summary>
    public void AnimateExpFromCurrentToActual()
    {
        if (upgradingClub || addingExp)
        {
            StartCoroutine(AnimateExpFromCurrentToActualDelayed());
        }
        else
        {
            StopAllCoroutines();
            StartCoroutine(AddExp(ClubObj, ClubObj.getQuantity(false) - currentQ, 0));
        }
    }

    /// <summary>
    /// Polls once a frame until both busy flags clear, then starts the same AddExp as the direct
    /// path.
    /// </summary>
    private IEnumerator AnimateExpFromCurrentToActualDelayed()
    {
        while (upgradingClub || addingExp)
        {
            yield return null;
        }
        StartCoroutine(AddExp(ClubObj, ClubObj.getQuantity(false) - currentQ, 0));
    }

    /// <summary>
    /// Shows or hides the upgrade button, panel, arrow and preview pips. Layouts without Stat2 or a
    /// cost text skip all of this.
    /// </summary>
    private void ToggleUpgradeUi(bool canUpgrade, bool showAnim = true)
    {
        if (Stat2 == null || TfUpgradeButtonCost == null)
        {
            return;
        }

        if (canUpgrade)
        {
            if (ExpBar != null)
            {
                ExpBar.sprite = UpgradableBar;
            }

            TfUpgradeButtonCost.text = ClubObj.UpgradeCost.ToString();
            if (IsInShop)
            {
                // In the shop, the currency icon is moved to a fixed offset under the cost.
                CurrencyIcon.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -25);
            }

            // The entrance animation's CanvasGroup starts hidden; the animation started below
            // brings it in.
            CanvasGroup arrow = UpgradeBtnEnterAnim.GetComponent<CanvasGroup>();
            arrow.alpha = 0;
            if (showAnim)
            {
                GameAudioManager.Instance.PlaySound("menu_stats_upgrade_ready");
            }
            hasUpdated = true;
        }

        if (Stat2 == null)
        {
            return;
        }

        // Preview pip i is enabled when the current stat is at most i and the next-upgrade stat is
        // above i. With accuracy 2 and next accuracy 4, pips 2 and 3 pulse. All of them turn off
        // when no upgrade is available.
        Transform tickHolder = Stat2.Find("stat_tick_upgrade").transform;
        // The pulse animation runs only while an upgrade is available.
        tickHolder.GetComponent<Animation>().enabled = canUpgrade;
        if (canUpgrade)
        {
            tickHolder.GetComponent<Animation>().Play();
        }

        for (int i = 0; i < 5; i++)
        {
            Image quickImg = tickHolder.GetChild(i).GetComponent<Image>();
            quickImg.color = statsPinFillColor;

            bool holderBool = i >= ClubObj.SkillAccuracy && i < ClubObj.NextUpgradeAccuracy() && canUpgrade;
            // Sets enabled only when it changes.
            if (holderBool != quickImg.enabled)
            {
                quickImg.enabled = holderBool;
            }
        }


        tickHolder = Stat1.Find("stat_tick_upgrade").transform;
        tickHolder.GetComponent<Animation>().enabled = canUpgrade;
        if (canUpgrade)
        {
            tickHolder.GetComponent<Animation>().Play();
        }

        for (int i = 0; i < 5; i++)
        {
            Image quickImg = tickHolder.GetChild(i).GetComponent<Image>();
            quickImg.color = statsPinFillColor;

            bool holderBool = i >= ClubObj.SkillPower && i < ClubObj.NextUpgradePower() && canUpgrade;
            if (holderBool != quickImg.enabled)
            {
                quickImg.enabled = holderBool;
            }
        }


        tickHolder = Stat3.Find("stat_tick_upgrade").transform;
        tickHolder.GetComponent<Animation>().enabled = canUpgrade;
        if (canUpgrade)
        {
            tickHolder.GetComponent<Animation>().Play();
        }

        for (int i = 0; i < 5; i++)
        {
            Image quickImg = tickHolder.GetChild(i).GetComponent<Image>();
            quickImg.color = statsPinFillColor;

            bool holderBool = i >= ClubObj.SkillGuideline && i < ClubObj.NextUpgradeGuideline() && canUpgrade;
            if (holderBool != quickImg.enabled)
            {
                quickImg.enabled = holderBool;
            }
        }

        // Hides the full-bar light sweep and turns its mask off. AddExp turns both on during the
        // sweep.
        BarLightFX.transform.parent.GetComponent<RectMask2D>().enabled = false;
        ToggleCanvasGroup(BarLightFX, false, true);

        // The button is forced, so its animations are always rewound and re-toggled. The panel
        // changes only if its visible state differs.
        ToggleCanvasGroup(UpgradeButton, canUpgrade, true);
        ToggleCanvasGroup(UpgradeGO, canUpgrade);

        OnTapEvent tap = UpgradeButton.GetComponent<OnTapEvent>();
        if (tap != null)
        {
            tap.enabled = canUpgrade;
        }

        if (showAnim)
        {
            // The speed is reset to 1 because UpgradingClub freezes this clip at speed 0 partway
            // through.
            UpgradeBtnEnterAnim["upgrade_show"].speed = 1f;
            UpgradeBtnEnterAnim.Rewind();
            UpgradeBtnEnterAnim.Play();
        }

        ToggleCanvasGroup(upgradeArrow, canUpgrade, true);
    }

    public void Signal_OnPlusOneCheatRelease()
    {

    }

    public void Signal_OnPlusFiveCheatRelease()
    {

    }

    /// <summary>
    /// Does nothing while an upgrade is in progress or the club is at max level. The cost is read
    /// from UpgradeCosts at index Level - 1. If the player cannot afford it, the shop opens at the
    /// soft or hard currency section according to the club's cost type.
    /// </summary>
    public void Signal_OnClubUpgradeRelease()
    {
        if (!canUpgradeButton || ClubObj.Level == ClubObj.Config.MaxLevel)
        {
            return;
        }

        if (!PlayerData.Instance.CurrenciesData.CanAfford(ClubObj.CostType, ClubObj.Config.UpgradeCosts[ClubObj.Level - 1]))
        {
            if (ClubObj.CostType == CostData.CurrencyTypes.SoftCurrency)
            {
                UIManager.Instance.Get<UIHeader>().GoToShopSection("SoftCurrency");
            }
            else
            {
                UIManager.Instance.Get<UIHeader>().GoToShopSection("HardCurrency");
            }

            return;
        }

        GameAudioManager.Instance.PlaySound("menu_stats_upgrade_pressed");
		
        // Blocks further taps until UpgradingClub finishes.
        canUpgradeButton = false;
        if (UpgradeFX != null)
        {
            UpgradeFX.Play();
        }

        // Sends the request, then stops any experience animation and runs the upgrade sequence.
        // That sequence waits for ClubsManager's pending update before reading the new values.
        Manager<ClubsManager>.Get().SendUpgradeItem(ClubObj);
        StopAllCoroutines();
        StartCoroutine(UpgradingClub());

        if (OnUpgradeClick != null)
        {
            OnUpgradeClick.Invoke(this);
        }
    }

    /// <summary>
    /// Plays the same upgrade sequence without the affordability check, the request, the tap lock
    /// or the callback, for an upgrade already made elsewhere.
    /// </summary>
    public void Signal_UpgradeClubRemote()
    {
        if (UpgradeFX != null) 
        { 
            UpgradeFX.Play();
        }

        StopAllCoroutines();
        StartCoroutine(UpgradingClub());
    }

    /// <summary>
    /// Marks the club as no longer new.
    /// </summary>
    public void Signal_OnEquipRelease()
    {
        GameAudioManager.Instance.PlaySound("click");
        PlayerData.Instance.UserProducts.UpdateNewItems(ClubObj.ID);

        // Inside a card, equipping is toggled here. When unequipping while the open-box page is
        // active, the club that page returns for the same terrain is equipped in its place.
        if (cardClubItem != null)
        {
            if (Manager<ClubsManager>.Instance.IsEquipped(ClubObj.ID))
            {
                Manager<ClubsManager>.Instance.UnequipClub(ClubObj.ID);

                UIOpenBoxPage page = UIManager.Instance.Get<UIOpenBoxPage>();
                if (page != null && page.gameObject.activeSelf)
                {
                    Club otherClub = page.GetClubOnEnter(ClubObj.Terrain);
                    if (otherClub != null)
                    {
                        Manager<ClubsManager>.Instance.EquipClub(otherClub.ID);
                    }
                }
            }
            else
            {
                Manager<ClubsManager>.Instance.EquipClub(ClubObj.ID);
            }
            cardClubItem.OnEquipRelease();
        }

        // Redraws the item from the live data before notifying listeners.
        SetupStatus(false);
        SetupStats();

        if (OnClick != null)
        {
            OnClick.Invoke(this);
        }
    }

    private bool hasUpdated = false;
    private bool addingExp = false;
    /// <summary>
    /// statQType picks the starting count: 0 uses currentQ, -1 the previous count, and anything
    /// else the current count. Nothing is animated at max level, but the item is still redrawn at
    /// the end.
    /// </summary>
    private IEnumerator AddExp(Club obj, int amount, int statQType)
    {
        if (obj.Level != obj.Config.MaxLevel)
        {
            addingExp = true;
            float duration = 0.42f;
            float t = duration;

            int quantity = statQType == 0 ? currentQ : obj.getQuantity(statQType == -1);
            
            int totalQuantity = obj.getQuantityForTheNextLevel();

            TfExp.color = Color.white;
            if (TfLevel != null)
            {
                TfLevel.color = Color.white;
            }

            currentQ = quantity;
            // A count already at or above the requirement shows the upgradable bar immediately.
            if (currentQ >= totalQuantity)
            {
                ExpBar.sprite = UpgradableBar;
                if (ExpCircle != null)
                {
                    ExpCircle.sprite = QuadUpgradableBar;
                }
            }

            // Each point takes 0.42 s. The loop ends once the count reaches quantity + amount, and
            // it does not run when currentQ + amount is not positive. With 8 of 10 and amount 3,
            // it steps to 9, then 10 (with the light sweep), then 11.
            while (currentQ < (quantity + amount) && t > 0 && currentQ + amount > 0)
            {            
                // t equals duration only on the first frame of each point. That frame restarts the
                // text pulse, and the bar pulse too when this point reaches the requirement.
                if (t == duration)
                {
                    TfExp.transform.parent.GetComponent<Animation>().Reset();
                    TfExp.transform.parent.GetComponent<Animation>().Stop();
                    TfExp.transform.parent.GetComponent<Animation>().Play();

                    if (currentQ + 1 >= totalQuantity)
                    {
                        ExpBar.transform.parent.GetComponent<Animation>().Reset();
                        ExpBar.transform.parent.GetComponent<Animation>().Stop();
                        ExpBar.transform.parent.GetComponent<Animation>().Play();
                    }
                }

                t -= TimeManager.deltaTime;
                if (t > 0.2f)
                {
                    // Mathf.Lerp clamps its parameter, so the bar fills from currentQ/total to
                    // (currentQ+1)/total between t = 0.42 and 0.3 and holds while t stays above
                    // 0.2. For 8 of 10, it moves from 0.8 to 0.9.
                    float holder = Mathf.Lerp((float)currentQ / totalQuantity, (float)(currentQ + 1) / totalQuantity, 1f-(t-0.3f)/(duration-0.3f));
                    ExpBar.transform.localScale = new Vector3(Mathf.Clamp01(holder), 1f, 1f);
                }

                // The number changes once the text pulse is 12% through, so the count ticks in
                // step with the pulse.
                if (TfExp.transform.parent.GetComponent<Animation>()["increase_exp_text"].normalizedTime >= 0.12f)
                {
                    if (currentQ + 1 >= totalQuantity)
                    {
                        ExpBar.sprite = UpgradableBar;
                        if (ExpCircle != null)
                        {
                            ExpCircle.sprite = QuadUpgradableBar;
                        }
                    }

                    TfExp.text = (currentQ + 1).ToString() + "/" + totalQuantity;
                }

                // When the timer runs out, the point is committed and the timer restarts for the
                // next one.
                if (t < 0)
                {
                    currentQ++;
                    t = duration;

                    // Plays the full-bar light sweep once, when the count first reaches the level
                    // threshold or, if it started above the threshold, on its first point.
                    if (currentQ == totalQuantity || (quantity > totalQuantity && currentQ == quantity + 1))
                    {
                        ExpBar.sprite = UpgradableBar;
                        if (ExpCircle != null)
                        {
                            ExpCircle.sprite = QuadUpgradableBar;
                        }

                        ToggleCanvasGroup(BarLightFX, true, true);
                        BarLightFX.transform.parent.GetComponent<RectMask2D>().enabled = true;

                        BarLightFX.GetComponent<Animation>()["lightEffectMovingOnX"].speed = 1.2f;
                        BarLightFX.GetComponent<Animation>().Stop();
                        BarLightFX.GetComponent<Animation>().Reset();
                        BarLightFX.GetComponent<Animation>().Play();

                        // The sweep holds for 0.45 s and then pauses 0.1 s, which lengthens that
                        // single step.
                        yield return new WaitForSeconds(0.45f);

                        BarLightFX.GetComponent<Animation>().Stop();
                        ToggleCanvasGroup(BarLightFX, false, true);
                        BarLightFX.transform.parent.GetComponent<RectMask2D>().enabled = false;

                        yield return new WaitForSeconds(0.1f);
                    }
                }

                yield return null;
            }

            // If the target reaches the requirement, the upgrade controls appear 0.45 s after
            // counting ends.
            if (quantity + amount >= totalQuantity)
            {
                yield return new WaitForSeconds(0.45f);
                ToggleUpgradeUi(true);
            }
        }

        // The final redraw resets the bar and text from the live club data.
        hasUpdated = true;
        SetupStatus();
        if (Stat2 != null)
        {
            SetupStats();
        }

        addingExp = false;
    }

    private IEnumerator AddingLevel()
    {
        yield return null;

        float duration = 0.5f;
        float t = duration;

        while (t > 0f)
        {
            t -= UnityEngine.Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Plays the level-up sequence. It flashes and fades the upgrade controls, bounces the arrow,
    /// drains the bar, plays the level animation, and waits for ClubsManager's update. Then it
    /// refills the bar to the new count, re-offers an upgrade if one is still possible, and
    /// redraws. It needs upgradeArrow, TfLevel and LevelAnim to be assigned.
    /// </summary>
    private IEnumerator UpgradingClub()
    {
        upgradingClub = true;
        CanvasGroup group = UpgradeButton.GetComponent<CanvasGroup>();
        CanvasGroup group2 = UpgradeGO.GetComponent<CanvasGroup>();
        if (UpgradeFX != null)
        {
            // The entrance clip plays for 0.05 s and is then frozen at speed 0. The button and
            // panel fade from 1 to 0 over 0.2 s, with alpha = s * 5.
            UpgradeBtnEnterAnim["upgrade_show"].speed = 1f;
            UpgradeBtnEnterAnim.Play();
            yield return new WaitForSeconds(0.05f);
            UpgradeBtnEnterAnim["upgrade_show"].speed = 0;
            yield return new WaitForSeconds(0.08f);
            UpgradeFX.Play();

            float s = 0.2f;
            while (s > 0f)
            {
                s -= TimeManager.deltaTime;
                group.alpha = s * 5f;
                group2.alpha = s * 5f;
                yield return null;
            }

            UpgradeBtnEnterAnim["upgrade_show"].speed = 1f;
        }

        // Alphas are restored only after the groups are hidden below, so the fade does not leave
        // them stuck at zero.
        group.alpha = 1f;
        group2.alpha = 1f;

        group.interactable = false;

        OnTapEvent tap = group.GetComponent<OnTapEvent>();
        if (tap != null)
        {
            tap.enabled = false;
        }

        TfExp.color = Color.white;
        TfLevel.color = Color.white;
        BarLightFX.transform.parent.GetComponent<RectMask2D>().enabled = false;

        ToggleCanvasGroup(BarLightFX, false, true);
        ToggleCanvasGroup(UpgradeButton, false, true);
        ToggleCanvasGroup(UpgradeGO, false, true);

        ToggleCanvasGroup(upgradeArrow, true, true);
        upgradeArrow.transform.localScale = Vector3.one;

        // Read before the server update. With a requirement of 10, the text drains from "10/10" to
        // "0/10" over 0.45 s, truncated to whole numbers.
        int oldQuantity = ClubObj.getQuantityForTheNextLevel();
        float duration = 0.15f;
        float t = duration;

        float scaleX = 1;
        while (t > 0f)
        {
            t -= UnityEngine.Time.deltaTime;
            yield return null;

            scaleX = DALTETEC.Math.DALTETECEasing.EaseInBounce(duration-t, 1, -1, duration);
            upgradeArrow.transform.localScale = Vector3.one * scaleX;
        }

        ToggleCanvasGroup(upgradeArrow, false, true);
        upgradeArrow.transform.localScale = Vector3.one;

        duration = 0.45f;
        t = duration;

        scaleX = 1;
        while (t > 0f)
        {
            t -= UnityEngine.Time.deltaTime;
            scaleX = Mathf.Lerp(1, 0, (duration - t)/duration);
            ExpBar.transform.localScale = new Vector3(Mathf.Clamp01(scaleX), 1f, 1f);

            int value = (int)(scaleX * oldQuantity);
            TfExp.text = ClubObj.getCurrentLevel() == ClubObj.Config.MaxLevel ? LocalizationManager.Instance.GetLocaleString("stats_max") : (value + "/" + oldQuantity);
            yield return null;
        }

        ExpBar.transform.localScale = new Vector3(0f, 1f, 1f);

        float animDuration = LevelAnim.clip.length;
        float animT = animDuration;

        duration = 0.2f;
        bool changed = false;

        GameAudioManager.Instance.PlaySoundDelayed("menu_number_stats", 0.2f);
        LevelAnim.enabled = true;
        LevelAnim.Reset();
        LevelAnim.Play();

        // Stops with 0.5 s of the level clip still left. The level text switches to the new level
        // 0.2 s into the clip.
        while (animT > 0.5f)
        {
            animT -= UnityEngine.Time.deltaTime;
            yield return null;

            if (!changed && animT <= animDuration - duration)
            {
                changed = true;
                TfLevel.text = ClubObj.Level.ToString();
            }
        }

        // Later quantity reads depend on the manager having applied the upgrade, so this waits
        // until it no longer reports pending data.
        while (Manager<ClubsManager>.Get().WaitingUpdateData)
        {
            yield return null;
        }

        ExpBar.transform.localScale = new Vector3(0f, 1f, 1f);

        // At max level both values are 1, so the bar refills completely. Otherwise, for example, 3
        // of 20 refills to 0.15 over 0.05 s per point, which is 0.15 s.
        int quantity = ClubObj.getCurrentLevel() == ClubObj.Config.MaxLevel ? 1 : ClubObj.getQuantity(false);
        int newQuantity = ClubObj.getCurrentLevel() == ClubObj.Config.MaxLevel ? 1 : ClubObj.getQuantityForTheNextLevel();

        if (quantity > 0)
        {
            ToggleCanvasGroup(upgradeArrow, false, true);
            UpgradeGO.alpha = 0;
            ToggleCanvasGroup(UpgradeButton, false, true);

            duration = (ClubObj.getCurrentLevel() == ClubObj.Config.MaxLevel ? 0.2f : 0.05f) * quantity;
            t = duration;

            while (t > 0f)
            {
                t -= UnityEngine.Time.deltaTime;
                yield return null;

                scaleX = Mathf.Lerp(0, (float)quantity / newQuantity, (duration - t) / duration);
                // The text value is taken before clamping, so it can exceed the requirement while
                // the bar stays full.
                int value = (int)(scaleX * newQuantity);
                scaleX = Mathf.Clamp01(scaleX);
                ExpBar.transform.localScale = new Vector3(scaleX, 1f, 1f);

                TfExp.text = ClubObj.getCurrentLevel() == ClubObj.Config.MaxLevel ? LocalizationManager.Instance.GetLocaleString("stats_max") : (value + "/" + newQuantity);
            }
        }

        // If the new count already covers the next requirement and the club is still below max
        // level, the upgrade controls come back after 0.35 s for a chained upgrade.
        if (quantity >= newQuantity && ClubObj.getCurrentLevel() < ClubObj.Config.MaxLevel)
        {
            if (ExpBar != null)
            {
                ExpBar.sprite = UpgradableBar;
            }

            yield return new WaitForSeconds(0.35f);
            ToggleUpgradeUi(true, true);

            yield return null;
        }

        // forceShowAnim plays the ready sound and button entrance again if another upgrade is
        // available. The tap lock and busy flag are released last.
        SetupStatus(false, false, true);
        SetupStats();
        canUpgradeButton = true;
        upgradingClub = false;
    }

    /// <summary>
    /// The visible state is judged by alpha == 1. Unless force is set, work is done only when that
    /// state differs from active. blocksRaycasts is always updated. For example, with alpha 0.5 and
    /// active false, nothing changes except raycasts. The interactable flag is touched only when a
    /// Button shares the object.
    /// </summary>
    public static void ToggleCanvasGroup(CanvasGroup group, bool active, bool force = false)
    {
        if (group == null)
        {
            return;
        }

        if (group.alpha == 1 != active || force)
        {
            group.alpha = active ? 1f : 0f;
            group.gameObject.SetActive(active);

            if (group.GetComponent<Button>())
            {
                group.interactable = active;
            }

            ToggleAllChildrenAnim(group.transform, active);
        }

        group.blocksRaycasts = active;
    }

    /// <summary>
    /// Walks the whole hierarchy. An animation is rewound only when its enabled state actually
    /// changes, so a re-enabled animation starts from its beginning.
    /// </summary>
    static void ToggleAllChildrenAnim(Transform trans, bool active)
    {
        Animation anim = trans.GetComponent<Animation>();
        if (anim != null)
        {
            if (anim.enabled != active)
            {
                anim.Rewind();
            }

            anim.enabled = active;
        }

        for (int i = 0; i < trans.childCount; i++)
        {
            ToggleAllChildrenAnim(trans.GetChild(i), active);
        }
    }
}
