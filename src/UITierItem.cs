/*
 * Drives one tier card in a tier-selection list: `Setup` fills it from a `TierConfig`, and the
 * card shows the tier's art, prize, fee, players online and lock state. The back of the card shows
 * mode info, star ratings and win progress. A tap on the card checks the level lock and, for
 * environments that are not bundled locally, starts the environment and monkey-database downloads,
 * showing a progress overlay until both finish. The card subscribes to both download managers as a
 * listener while a download is pending. `Update` polls the progress each frame, and
 * `OnPackageDownloadEnded` hides the overlay or shows an error panel when a package completes.
 * `OnDisable` and the next `Setup` drop those subscriptions.
 */
using System.Collections.Generic;
using DALTETEC.Core;
using UnityEngine;
using UnityEngine.UI;

public class UITierItem : MonoBehaviour, AssetBundleDownloadsManager.IListener
{
    public Image TierSnap;
    public Image TierLogo;
    public Image ImgBg;
    public Image[] ImgBoxBgs;
    public Image ImgTierImageStroke;
    public Image BgLock;
    public Image BgDownloading;

    public GameObject RootFeeGO;
    public GameObject RootOnlineGO;
    public GameObject RootPrizeGO;
    public Text tfPrizeLabel;
    public Text TfPrizeValue;
    public Text TfOnlineLabel;
    public Text TfOnlineValue;
    public Text TfFeeLabel;
    public Text TfFeeValue;

    public Shadow[] ShadowsList;

    public Button Button;

    public Animation anim;
    public AnimationClip flipForInfoClip;
    public AnimationClip flipForPlayClip;
    public GameObject infoContent;
    public GameObject content;
    
    /// <summary>
    /// When false, a tap on the tier button is ignored before any lock or download check runs.
    /// </summary>
    public bool BtnsEnabled;
    public RectTransform titleRT;
    
    //Information Content references
    [Header("Information Content references")]
    [SerializeField] private Text BestPrizeLabel;
    [SerializeField] private Text BestPrizeText;
    [SerializeField] private Text BestXpText;
    [SerializeField] private Text BestXpLabel;

    public Gradient infoBg;
    public Text tfMode;
    public Text tfModeDescription;
    public Image modeIcon;
    public Text tfDescription;
    public Text tfWinLabel;
    public Text tfRemainingStars;
    public Text tfForNextRankLabel;
    public Text tfTierRankLabel;
    public List<Image> starsImage;
    public Color filledStarColor;
    public Color emptyStarColor;
    public RectTransform progressBG;
    public RectTransform progressFill;
    
    //Downloading content references
    [SerializeField] private GameObject downloadingRoot;
    [SerializeField] private Image downloadingProgress;
    [SerializeField] private Image downloadingProgressStroke;
    [SerializeField] private Text tfDownloadingProgress;

    [SerializeField] private GameObject downloadingErrorRoot;
    [SerializeField] private Text tfDownloadingErrorBtnLabel;
    [SerializeField] private Text tfDownloadingErrorMsg;

    [SerializeField] private GameObject iconLoadingImages;

    [SerializeField] private GameObject lockedRoot;
    [SerializeField] private Text tfLocked;
    
    private UIManager uiManager;
    /// <summary>
    /// Tracks which face of the card is showing, so `OnItemChanged` knows whether to flip back to
    /// the play face.
    /// </summary>
    private bool isDisplayingInfo = false;
    
    /// <summary>
    /// Assigned in `Setup`; `Update`, the tap handler and the download callbacks all read it, so
    /// `Setup` must run before any of them.
    /// </summary>
    public TierConfig InternalTierConfig { get; internal set; }

    /// <summary>
    /// Holds the image package awaited by `SetupTierImages`; it is left empty when the tier art is
    /// already available or comes from the local sprite database.
    /// </summary>
    private string imagesBundleName;
    /// <summary>
    /// The environment's scene name, used as a prefix to match finished environment packages in
    /// `OnPackageDownloadEnded`.
    /// </summary>
    private string bundleName;

    /// <summary>
    /// Unity calls `Reset` in the editor when the component is added or reset; it looks references
    /// up by child path. `RootPrizeGO`, `RootOnlineGO` and `RootFeeGO` must already be assigned, or
    /// their lookups fail.
    /// </summary>
    private void Reset()
    {
        TierSnap = transform.Find("anim/content/TierSnap").GetComponent<Image>();
        TierLogo = transform.Find("anim/content/TierLogo").GetComponent<Image>();
        TfPrizeValue = RootPrizeGO.transform.Find("TfPrizeValueRoot/TfPrizeValue").GetComponent<Text>();
        tfPrizeLabel = RootPrizeGO.transform.Find("TfPrizeValueRoot/TfPrizeLabel").GetComponent<Text>();
		TfOnlineLabel = RootOnlineGO.transform.Find("TfOnlineLabel").GetComponent<Text>();
		TfFeeLabel = RootFeeGO.transform.Find("TfFeeLabel").GetComponent<Text>();
        Button = transform.Find("anim/content/Bt").GetComponent<Button>();
        content = transform.Find("anim/content").gameObject;
        infoContent = transform.Find("anim/infoContent").gameObject;
    }

    private void Update()
    {
        if (iconLoadingImages.activeSelf)
        {
            // Spins the loading icon at 150 degrees per second of the master time source, rotating
            // around `-forward`.
            iconLoadingImages.transform.Rotate(-Vector3.forward, TimeManager.Instance.MasterSource.DeltaTime * 150f, Space.Self);
        }

        // Update downloading status if it is about this environment
        if (downloadingRoot.activeInHierarchy)
        {
            float progress = EnvAndHolesDownloadsManager.Get()
                .GetAssetBundlesLoadProgressWithMonkeys(InternalTierConfig.Environment);
            downloadingProgress.fillAmount = progress;
            // The percentage is rounded up, so a progress of 0.421 shows "43%", and any progress
            // above zero shows at least "1%".
            tfDownloadingProgress.text = Mathf.CeilToInt(progress * 100.0f) + "%";
        }
    }

    private void OnDisable()
    {
        // Both managers are null-checked here, unlike in `Setup`, so this runs even when a manager
        // instance is absent.
        if (EnvAndHolesDownloadsManager.Get() != null && EnvAndHolesDownloadsManager.Get().IsSubscribed(this))
        {
            EnvAndHolesDownloadsManager.Get().Unsubscribe(this);
        }
        
        if (MonkeyDatabasesDownloadManager.Get() != null && MonkeyDatabasesDownloadManager.Get().IsSubscribed(this))
        {
            MonkeyDatabasesDownloadManager.Get().Unsubscribe(this);
        }
    }

    public void Signal_OnBtTierRelease()
    {
        if (BtnsEnabled == false)
        {
            return;
        }
        
        // The environment config is fetched before the lock check, but it is only used for the
        // download rule below.
        var envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(InternalTierConfig.Environment);
        if (InternalTierConfig.LevelLock > PlayerData.Instance.ActivityDetails.Level)
        {
            return;
        }

        if (envConfig.DownloadRule != AssetBundles.BundleDownloadRule.Local)
        {
            // These calls run on every tap of a non-local tier, including once the bundles are
            // already downloaded; the downloaded check comes after them.
            EnvAndHolesDownloadsManager.Get().StartDownloadAssetBundles(InternalTierConfig.Environment); // Starts download of assetbundles
            MonkeyDatabasesDownloadManager.Get().StartDownloadAssetBundles(InternalTierConfig.Environment); // Starts download of assetbundles

            bool downloaded = EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloaded(InternalTierConfig.Environment) &&
                MonkeyDatabasesDownloadManager.Get().AreAssetBundlesDownloaded(InternalTierConfig.Environment);
            if (downloaded == false)
            {
                // The overlay subscribes this card to both managers; a later tap after the
                // downloads finish falls through to the play call.
                ShowDownloading();
                return;
            }
        }

        // Reached only when the tier is unlocked and either local or fully downloaded by both
        // managers.
        uiManager.Get<UITiersPage>().OnBtPlayRelease(InternalTierConfig.ID);
    }

    public void Signal_OnBtInfoRelease()
    {
        // Only the clip and the flag change here; which face is visible is left to the flip
        // animation itself.
        anim.clip = flipForInfoClip;
        anim.Play();
        isDisplayingInfo = true;
    }

    public void Signal_OnBtBackToPlayRelease()
    {
        anim.clip = flipForPlayClip;
        anim.Play();
        isDisplayingInfo = false;
    }

    public void Setup(TierConfig tierConfig, GameObject scrollerGo)
    {
        // Items can be set up again with a different tier, so subscriptions from the previous tier
        // are dropped first; otherwise its download callbacks would still drive this card.
        if (EnvAndHolesDownloadsManager.Get().IsSubscribed(this))
        {
            EnvAndHolesDownloadsManager.Get().Unsubscribe(this);
        }

        if (MonkeyDatabasesDownloadManager.Get().IsSubscribed(this))
        {
            MonkeyDatabasesDownloadManager.Get().Unsubscribe(this);
        }
        
        uiManager = UIManager.Instance;
        Button.gameObject.SetActive(true);
        // Must be set before `ShowDownloading` and `SetupTierImages`, which read its colours and
        // IDs.
        InternalTierConfig = tierConfig;

        downloadingRoot.SetActive(false);
        downloadingErrorRoot.SetActive(false);

        bundleName = string.Empty;
        var envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(InternalTierConfig.Environment);
        if (envConfig.DownloadRule != AssetBundles.BundleDownloadRule.Local)
        {
            if (EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloading(InternalTierConfig.Environment)
                || MonkeyDatabasesDownloadManager.Get().AreAssetBundlesDownloading(InternalTierConfig.Environment))
            {
                // A download already running for this environment, for example one started from
                // another card, shows the overlay and resubscribes so progress keeps updating.
                ShowDownloading();
            }

            tfDownloadingErrorMsg.text = LocalizationManager.Instance.GetLocaleString("tier_download_error");
            tfDownloadingErrorBtnLabel.text = LocalizationManager.Instance.GetLocaleString("network_error_retry");
        }

        // Set for every tier, including local ones, although only a subscribed card receives the
        // callbacks that read it.
        bundleName = envConfig.SceneName;

        lockedRoot.SetActive(false);
        if (InternalTierConfig.LevelLock > PlayerData.Instance.ActivityDetails.Level)
        {
            lockedRoot.SetActive(true);
            // The locale string carries a "$1" placeholder, so a `LevelLock` of 10 puts "10" in
            // its place.
            tfLocked.text = LocalizationManager.Instance.GetLocaleString("unlocks_at_level").Replace("$1", InternalTierConfig.LevelLock.ToString());
        }

        // Runs after the lock overlay is set; the tier art may stay hidden behind a spinner until
        // its package arrives.
        SetupTierImages();
        
        ImgBg.color = InternalTierConfig.BgColor;
        ImgTierImageStroke.color = InternalTierConfig.ImgStrokeColor;
        BgLock.color = InternalTierConfig.BgBoxColor;
        BgDownloading.color = InternalTierConfig.BgBoxColor;
        for (int i = 0; i < ImgBoxBgs.Length; i++)
            ImgBoxBgs[i].color = InternalTierConfig.BgBoxColor;

        for (int i = 0; i < ShadowsList.Length; i++)
            ShadowsList[i].effectColor = InternalTierConfig.FontShadowColor;

        string localeRule = "$";
        // Replacing "$" in the one-character rule leaves just the formatted first prize; the same
        // string is reused for the best-prize text on the info face.
        string strPrizeValue = localeRule.Replace("$", StringUtils.FormatGroupSeparator(InternalTierConfig.Prizes[0]));
        if (TfPrizeValue != null)
        {
            TfPrizeValue.text = strPrizeValue;
        }

        if (tfPrizeLabel != null)
        {
            // Any "$" placeholder in the prize label is turned into a space instead of a value.
            tfPrizeLabel.text = LocalizationManager.Instance.GetLocaleString("tier_prize").Replace("$", " ");
        }

        TfFeeLabel.text = LocalizationManager.Instance.GetLocaleString("tier_fee") + ": ";
        TfFeeValue.text = StringUtils.FormatGroupSeparator(InternalTierConfig.Fee);

        if (TfOnlineLabel != null)
        {
            // `TfOnlineValue` is written only inside this check, so the online value is filled
            // only when the online label exists.
            TfOnlineLabel.text = LocalizationManager.Instance.GetLocaleString("tier_players_online") + ": ";
            TfOnlineValue.text = StringUtils.FormatGroupSeparator(InternalTierConfig.GetTierDisplayPopulation());
        }

        if (BestPrizeLabel != null)
        {
            BestPrizeLabel.text = LocalizationManager.Instance.GetLocaleString("tier_best_prizes");
        }

        if (BestPrizeText != null)
        {   
            BestPrizeText.text = strPrizeValue;
        }

        if (BestXpText != null)
        {
            BestXpText.text = StringUtils.FormatGroupSeparator(InternalTierConfig.RewardXpWin[0]);
        }

        if (BestXpLabel != null)
        {
            BestXpLabel.text = LocalizationManager.Instance.GetLocaleString("tier_xp");
        }

        // Setup always ends on the play face, and `isDisplayingInfo` is cleared to match.
        if (content != null)
        {
            content.SetActive(true);
        }

        if (infoContent != null)
        {
            infoContent.SetActive(false);
        }

        SetupInfoContent();
        isDisplayingInfo = false;
    }

    public void OnItemChanged(bool isCurrentlyActive)
    {
        // Flips back to the play face only when info is showing and the item has stopped being the
        // current one; otherwise nothing changes.
        if (isDisplayingInfo && !isCurrentlyActive)
        {
            Signal_OnBtBackToPlayRelease();
        }
    }

    /// <summary>
    /// Picks the tier art source. A tier whose entry in `TiersConfigByID` has a non-empty
    /// `PackageName` uses downloaded sprites, and any other tier uses the named sprites in the
    /// local `SpriteDatabase`. `TierSnap` is optional here, but `TierLogo` is used without a null
    /// check.
    /// </summary>
    private void SetupTierImages()
    {
        imagesBundleName = string.Empty;
        iconLoadingImages.SetActive(false);

        bool found = false;
        if (ConfigurationManager.Instance.TiersConfigs.TiersConfigByID.ContainsKey(InternalTierConfig.ID)
            && ConfigurationManager.Instance.TiersConfigs.TiersConfigByID[InternalTierConfig.ID].PackageName != string.Empty)
        {
            found = true;
            // The logo alone decides readiness: while it is missing, both images hide, the spinner
            // shows, and the package name is kept so `OnPackageDownloadEnded` can call this method
            // again.
            if (TierImagesDownloadsManager.Get().GetLogoSprite(InternalTierConfig.PackageName) == null)
            {
                if (TierSnap != null)
                {
                    TierSnap.gameObject.SetActive(false);
                }

                TierLogo.gameObject.SetActive(false);
                iconLoadingImages.gameObject.SetActive(true);

                imagesBundleName = ConfigurationManager.Instance.TiersConfigs.TiersConfigByID[InternalTierConfig.ID].PackageName;
                return;
            }
        }

        iconLoadingImages.SetActive(false);

        Sprite snapSprite;
        Sprite logoSprite;
        if (found)
        {
            snapSprite = TierImagesDownloadsManager.Get().GetSnapSprite(InternalTierConfig.PackageName);
            logoSprite = TierImagesDownloadsManager.Get().GetLogoSprite(InternalTierConfig.PackageName);
        }
        else
        {
            snapSprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(InternalTierConfig.InternalTierSnapSpriteName);
            logoSprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(InternalTierConfig.InternalTierLogoSpriteName);
        }

        if (TierSnap != null)
        {
            TierSnap.gameObject.SetActive(true);
        }

        TierLogo.gameObject.SetActive(true);

        if (TierSnap != null)
        {
            TierSnap.sprite = snapSprite;
        }

        TierLogo.sprite = logoSprite;
    }

    private void ShowDownloading()
    {
        // Tints the bar and its stroke with the tier's background colour, then resets the bar to
        // zero and clears the text until `Update` writes the first value.
        downloadingProgress.color = InternalTierConfig.BgColor;
        downloadingProgressStroke.color = InternalTierConfig.BgColor;

        downloadingErrorRoot.SetActive(false);
        downloadingRoot.SetActive(true);
        downloadingProgress.fillAmount = 0.0f;
        tfDownloadingProgress.text = string.Empty;

        // Subscribes to both managers, because the environment bundles and monkey databases are
        // tracked separately and both must finish.
        EnvAndHolesDownloadsManager.Get().Subscribe(this);
        MonkeyDatabasesDownloadManager.Get().Subscribe(this);
    }

    private void SetupInfoContent()
    {
        if (infoContent == null)
            return;

        if (infoBg != null)
        {
            // Turning the object off and on again makes Unity run its disable and enable handlers
            // again.
            infoBg.gameObject.SetActive(false);
            infoBg.gameObject.SetActive(true);
        }

        GameManager.GameplayTypes gameplayType = GameManager.Instance.SelectedGameplayType;
        // Locale keys are built from the enum name, so `rush` reads "tier_info_rush_title" and
        // "tier_info_rush_description".
        tfMode.text = LocalizationManager.Instance.GetLocaleString("tier_info_" + gameplayType.ToString() + "_title");
        tfModeDescription.text = LocalizationManager.Instance.GetLocaleString("tier_info_" + gameplayType.ToString() + "_description");
        if (gameplayType == GameManager.GameplayTypes.rush)
        {
            // Only `rush` and `standard` set an icon; any other gameplay type keeps whatever
            // sprite the icon already had.
            modeIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_ModeRush");
        }
        else if (gameplayType == GameManager.GameplayTypes.standard)
        {
            modeIcon.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("sp_ModeClassic");
        }

        tfDescription.text = LocalizationManager.Instance.GetLocaleString("tier_info_description");
        tfWinLabel.text = LocalizationManager.Instance.GetLocaleString("win_label");
        tfForNextRankLabel.text = LocalizationManager.Instance.GetLocaleString("more_for_next_rank");
        tfTierRankLabel.text = LocalizationManager.Instance.GetLocaleString("tier_info_rank");

        Dictionary<int, List<int>> matchesStatus = PlayerData.Instance.MatchesStatus;
        if (matchesStatus.ContainsKey(InternalTierConfig.ID) == false)
        {
            // With no match record for this tier, the stars and progress bar keep whatever the
            // previous setup left on them.
            tfRemainingStars.text = "...";
            return;
        }

        List<int> currentMatchStatus = matchesStatus[InternalTierConfig.ID];
        // Each entry is the win target for one difficulty. `currentMatchStatus` is indexed in step
        // with it, and `starsImage` must hold at least as many images as there are targets.
        int[] unlockDifficulties = InternalTierConfig.UnlockDifficulties;
        var nextDifficulty = 0;
        var ratings = unlockDifficulties.Length;
        // The next difficulty is the first whose target is not reached yet, or the last one, as
        // PlayerData.AddMatchWonForTier counts the wins.
        while (nextDifficulty < ratings - 1 && currentMatchStatus[nextDifficulty] >= unlockDifficulties[nextDifficulty])
        {
            nextDifficulty++;
        }
        // For targets [2,4,6] and wins [2,1,0], `nextDifficulty` is 1, so stars 0 and 1 are filled
        // and star 2 is empty. With every target reached, all stars are filled.
        for (int i = 0; i < nextDifficulty + 1; i++)
        {
            // Stars up to the next difficulty are filled, so a new player has the first star.
            if (starsImage[i].gameObject.activeSelf == false)
            {
                starsImage[i].gameObject.SetActive(true);
            }
            starsImage[i].color = filledStarColor;
        }

        for (int i = nextDifficulty + 1; i < ratings; i++)
        {
            if (starsImage[i].gameObject.activeSelf == false)
            {
                starsImage[i].gameObject.SetActive(true);
            }
            starsImage[i].color = emptyStarColor;
        }

        // Surplus star images beyond the number of difficulties are hidden, so one star list
        // serves tiers with different counts.
        for (int i = ratings; i < starsImage.Count; i++)
        {
            if (starsImage[i].gameObject.activeSelf == true)
            {
                starsImage[i].gameObject.SetActive(false);
            }
        }

        float maxWidth = progressBG.sizeDelta.x;
        float height = progressBG.sizeDelta.y;

        // Remaining count is the target minus matches won at that difficulty, e.g. target 5 with 2
        // won shows "3"; wins past the last target leave 0.
        tfRemainingStars.text = "" + Mathf.Max(0, unlockDifficulties[nextDifficulty] - currentMatchStatus[nextDifficulty]).ToString();

        // Fill width scales with won / target, e.g. 2 of 5 gives 0.4 of the background width, and
        // stops at the full width; a target of 0 would divide by zero.
        float progress = Mathf.Min(1f, (float)currentMatchStatus[nextDifficulty] / (float)unlockDifficulties[nextDifficulty]);
        // Only the width changes; the fill keeps the background's height. For the example above, 1
        // of 4 wins gives a quarter of the width.
        progressFill.sizeDelta = new Vector2(maxWidth * progress, height);
    }

    /// <summary>
    /// Gives this card a fixed priority of 0 as a download listener.
    /// </summary>
    public int GetPriority()
    {
        return 0;
    }

    public void OnRequestReceived()
    {
    }

    public void OnPackageDownloadStarted(string packageName)
    {
    }

    /// <summary>
    /// Packages are matched first by exact image-package name, then by the environment scene-name
    /// prefix, so an image package never reaches the environment branch.
    /// </summary>
    public void OnPackageDownloadEnded(string packageName, string error)
    {
        if (packageName.Equals(imagesBundleName))
        {
            if (string.IsNullOrEmpty(error))
            {
                // A failed image download leaves the spinner showing and the art hidden.
                SetupTierImages();
            }
        }
        else if (packageName.StartsWith(bundleName))
        {
            if (string.IsNullOrEmpty(error))
            {
                // loaded
                if (EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloaded(InternalTierConfig.Environment)
                    && MonkeyDatabasesDownloadManager.Get().AreAssetBundlesDownloaded(InternalTierConfig.Environment))
                {
                    downloadingRoot.SetActive(false);
                }
            }
            else
            {
                // error
                downloadingRoot.SetActive(false);
                // On any error, the progress overlay is swapped for the error panel, whose text
                // was localized in `Setup`.
                downloadingErrorRoot.SetActive(true);
            }
        }
    }

    /// <summary>
    /// These listener callbacks take no action for a tier card; only the end of a package download
    /// changes what the card shows.
    /// </summary>
    public void OnPackageLoadFromCacheStarted(string packageName)
    {
    }

    public void OnPackageLoadFromCacheEnded(string packageName)
    {
    }

    public void OnPackageLoadInRAMStarted(string packageName)
    {
    }

    public void OnPackageLoadInRAMEnded(string packageName)
    {
    }

    public void OnCurrentRequestsCompleted(bool newContentDownloaded)
    {
    }

    public void OnUpdateContentAllowed()
    {
    }
}
