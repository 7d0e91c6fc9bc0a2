/*
 * Shows the tier list for the game mode selected in GameManager and starts matchmaking for a
 * chosen tier. Show start sets the header title, icon and description for rush or standard, then
 * builds the scroller for that mode. Show end enables the buttons on each tier card, hide start
 * resets the scroller, and hide end hides the shared background. Play checks the tier fee against
 * soft currency and either queues the player for a match or opens the shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITiersPage : UIPage
{
    public static int ForceToTierId = -1;

    public static int RoomId = 1;


    public Sprite RushSprite;
    public Sprite ClassicSprite;

    public UITiersScroller TiersScroller;

    [SerializeField] Text tfModeDescription;
    [SerializeField] Image modeIcon;

    UIManager uiManager;
    GameManager gameManager;
    UIHeader uiHeader;
    UISharedBackground backGround;


    /// <summary>
    /// Editor Reset fills TiersScroller from the child at content/UITiersScroller.
    /// </summary>
    private void Reset()
    {
        TiersScroller = transform.Find("content/UITiersScroller").GetComponent<UITiersScroller>();
    }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        uiManager = UIManager.Instance;
        gameManager = GameManager.Instance;
        var localization = LocalizationManager.Instance;

        uiManager.Hide<UIFooter>();
        if (backGround == null)
        {
            backGround = UIManager.Instance.Get<UISharedBackground>();
        }
        backGround.SkipAnimation = true;
        UIManager.Instance.Show<UISharedBackground>();
        if (uiHeader == null)
        {
            uiHeader = UIManager.Instance.Get<UIHeader>();
        }
        uiHeader.SetupLayout(UIHeader.Layout.ShowPageName);

        // Modes other than rush and standard leave the header, icon and description as they were,
        // but the scroller is still built.
        GameManager.GameplayTypes gameplayType = gameManager.SelectedGameplayType;
        if (gameplayType == GameManager.GameplayTypes.rush)
        {
            uiHeader.SetPageDescriptionText(LocalizationManager.Instance.GetLocaleString("game_mode_title_rush"));
            modeIcon.sprite = RushSprite;
            tfModeDescription.text = LocalizationManager.Instance.GetLocaleString("tier_info_rush_description");
        }
        else if (gameplayType == GameManager.GameplayTypes.standard)
        {
            uiHeader.SetPageDescriptionText(LocalizationManager.Instance.GetLocaleString("game_mode_title_standard"));
            modeIcon.sprite = ClassicSprite;
            tfModeDescription.text = LocalizationManager.Instance.GetLocaleString("tier_info_standard_description");
        }

        TiersScroller.InitScroller(ConfigurationManager.Instance.TiersConfigs.TiersConfigByID, (int)gameplayType, -1, false);
    }

    protected override void InvokeShowEnd()
    {
        base.InvokeShowEnd();
        // The cards take taps once the page is shown.
        foreach (UITierItem item in TiersScroller.GetComponentsInChildren<UITierItem>())
        {
            item.BtnsEnabled = true;
        }
    }

    protected override void InvokeHideStart()
    {
        TiersScroller.Reset();
    }

    protected override void InvokeHideEnd()
    {
        uiManager.Hide<UISharedBackground>();
        base.InvokeHideEnd();
    }

    public void OnBtMainRelease()
    {
        uiManager.Show<UIMain>();
    }

    /// <summary>
    /// When the fee is affordable, stores the chosen tier, sends the queue request and then shows
    /// matchmaking.
    /// </summary>
    public void OnBtPlayRelease(int tierId)
    {
        TierConfig tierConfig = ConfigurationManager.Instance.TiersConfigs.TiersConfigByID[tierId];
        int fee = tierConfig.Fee;

        if (PlayerData.Instance.CurrenciesData.CanAfford(CostData.CurrencyTypes.SoftCurrency, fee))
        {
            gameManager.CurrentSelectedTierId = tierId;
            OnEnterGameQueue.Send(tierId);
            uiManager.Show<UIMatchmaking>();
        }
        else
        {
            // This relies on uiHeader, which is cached in InvokeShowStart.
            uiHeader.GoToShopSection("SoftCurrency");
        }
    }

}
