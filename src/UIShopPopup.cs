using UnityEngine;

/// <summary>
/// The shop's content, sections SoftCurrency, HardCurrency, Deals, Pom and Promo. It opens on
/// AreaToBeShownAtStartup; shown without the page it brings its own footer.
/// </summary>
public class UIShopPopup : UIPopup
{
    public static string AreaToBeShownAtStartup = "Deals";
    public static string SectionShownAtStartup;

    [SerializeField] private GameObject addedFooter;

    public string CurrentSection { get; private set; }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        SectionShownAtStartup = AreaToBeShownAtStartup;
        AnimateToSection(AreaToBeShownAtStartup);
        GolfAnalytics.Instance.OnShopEnter();
    }

    protected override void InvokeHideStart()
    {
        base.InvokeHideStart();
        GolfAnalytics.Instance.OnShopExit();
    }

    public void AnimateToSection(string sectionName)
    {
        CurrentSection = sectionName;
    }

    public void ToggleAddedFooter(bool show)
    {
        addedFooter.SetActive(show);
    }
}
