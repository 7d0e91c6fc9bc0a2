/*
 * A profile page that refills its data content and header from PlayerData's activity and core
 * details each time it is shown. On show the footer is hidden, the shared background is up and the
 * header shows the profile title. Start sets the Google achievements button's visibility once. The
 * achievements button hides the back button, and RestoreBtns brings it back on the next show. Each
 * Signal_ handler returns early while the page is animating.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUserProfilePage : UIPage
{
    [Header("SubComponents")]
    public UIUserDataContent UserDataContent;
    public UIUserDataHeader UserDataHeader;

    [Header("Achievements")]
    public GameObject AchievementsBadgeGo;
    public Text TfAchievementLabel;
    public Text TfTotalAchievementValue;
    public Text TfAchievementsBadgeValue;
    public GameObject BtGoogleAchievementsGo;
    public GameObject BtAchievementsGo;

    public static bool ShowXpCheat = false;

    public Button BtBack;

    UIManager uiManager;
    UIHeader uiHeader;
    UISharedBackground backGround;

    /// <summary>
    /// Editor Reset wires the fields from fixed child paths under anim, so renaming a child in the
    /// hierarchy breaks these lookups.
    /// </summary>
    private void Reset()
    {
        BaseOffset = OffsetType.Popup;
        Animation = transform.Find("anim").GetComponent<Animation>();
        UserDataContent = transform.Find("anim/content/root/UIUserDataContent").GetComponent<UIUserDataContent>();
        UserDataHeader = transform.Find("anim/content/root/UIUserDataHeader").GetComponent<UIUserDataHeader>();
        AchievementsBadgeGo = transform.Find("anim/content/root/BtAchievements/AchievementsBadgeGo").gameObject;
        TfAchievementLabel = transform.Find("anim/content/root/BtAchievements/TfAchievementLabel").GetComponent<Text>();
        TfTotalAchievementValue = transform.Find("anim/content/root/BtAchievements/TfAchievementLabel").GetComponent<Text>();
        TfAchievementsBadgeValue = transform.Find("anim/content/root/BtAchievements/AchievementsBadgeGo/TfAchievementsBadgeValue").GetComponent<Text>();
        BtGoogleAchievementsGo = transform.Find("anim/content/root/BtGoogleAchievements").gameObject;
        BtAchievementsGo = transform.Find("anim/content/root/BtAchievements").gameObject;
        BtBack = transform.Find("anim/content/BtBack").GetComponent<Button>();
    }

    /// <summary>
    /// The Google button's visibility follows hasAchievements. The achievements button is moved
    /// only when hasAchievements is false.
    /// </summary>
    private void Start()
    {
        bool hasAchievements = false;

        hasAchievements = true;

        if (BtGoogleAchievementsGo != null)
        {
            BtGoogleAchievementsGo.SetActive(hasAchievements);
        }

        if (!hasAchievements)
        {
            CenterAchievementsButton();
        }
    }

    /// <summary>
    /// Data is reset before it is filled so values from the previous show do not remain. The footer
    /// is hidden only if it is active.
    /// </summary>
    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        uiManager = UIManager.Instance;

        BtBack.gameObject.SetActive(true);
        BtBack.interactable = true;

        UserDataContent.ResetData();
        UserDataHeader.ResetData();

        UserDataContent.FillData(PlayerData.Instance.ActivityDetails);
        UserDataHeader.FillData(PlayerData.Instance.ActivityDetails, PlayerData.Instance.CoreDetails);

        UpdateAchievementsBadge();

        RestoreBtns();

        if (uiManager.Get<UIFooter>().gameObject.activeInHierarchy)
        {
            uiManager.Hide<UIFooter>();
        }

        uiManager.Get<UISharedBackground>().SkipAnimation = true;
        uiManager.Show<UISharedBackground>();
        if (uiHeader == null)
        {
            uiHeader = UIManager.Instance.Get<UIHeader>();
        }
        uiHeader.SetupLayout(UIHeader.Layout.ShowPageName);
        uiHeader.SetPageDescriptionText(LocalizationManager.Instance.GetLocaleString("profile_title"));
    }

    public override void PlayShowSound()
    {
        GameAudioManager.Instance.PlaySound("menu_big_panel_open");
    }

    /// <summary>
    /// The shared background is shown again before the base hide starts, so it stays up while this
    /// page leaves.
    /// </summary>
    protected override void InvokeHideStart()
    {
        if (backGround == null)
        {
            backGround = UIManager.Instance.Get<UISharedBackground>();
        }
        backGround.SkipAnimation = true;
        UIManager.Instance.Show<UISharedBackground>();
        base.InvokeHideStart();
    }

    /// <summary>
    /// UserDataHeader.OnHide runs only after the base hide has finished.
    /// </summary>
    protected override void InvokeHideEnd()
    {
        base.InvokeHideEnd();
        UserDataHeader.OnHide();
    }

    /// <summary>
    /// The balls button takes the same path as back.
    /// </summary>
    public void Signal_OnBallsRelease()
    {
        if (IsAnimating) return;
        Signal_OnBackRelease(false);
    }

    public void Signal_OnAchievementsGooglePlayRelease()
    {
        if (IsAnimating) return;//avoid nasty spamming
    }

    public void Signal_OnAchiRelease()
    {
        if (IsAnimating) return;//avoid nasty spamming
        BtBack.gameObject.SetActive(false);
    }

    public void Signal_OnBackRelease(bool forced = false)
    {
        if (IsAnimating) return;
        OnBackButton();
    }

    private void OnBackButtonAction()
    {
        Signal_OnBackRelease(false);
    }

    /// <summary>
    /// Keeps the button's y and sets its anchored x to 23. Does nothing if the object or its
    /// RectTransform is missing.
    /// </summary>
    void CenterAchievementsButton()
    {
        if (BtAchievementsGo == null) return;

        RectTransform achievementsBtRT = BtAchievementsGo.GetComponent<RectTransform>();

        if (achievementsBtRT != null)
        {
            Vector2 achievementsBtAnchoredPosition = achievementsBtRT.anchoredPosition;
            achievementsBtRT.anchoredPosition = new Vector2(23.0f, achievementsBtAnchoredPosition.y);
        }
    }

    public void UpdateAchievementsBadge()
    {

    }

    /// <summary>
    /// Called on each show, so a back button hidden by Signal_OnAchiRelease becomes visible again.
    /// </summary>
    public void RestoreBtns()
    {

        BtBack.gameObject.SetActive(true);
    }
}
