using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop's content, sections SoftCurrency, HardCurrency, Deals, Pom and Promo. It opens on
/// AreaToBeShownAtStartup; shown without the page it brings its own footer.
/// </summary>
public class UIShopPopup : UIPopup
{
    public static string AreaToBeShownAtStartup = "Deals";
    public static string SectionShownAtStartup;

    [SerializeField] private GameObject addedFooter;
    [SerializeField] private Text tfProducts;
    [SerializeField] private Text tfDeals;

    public string CurrentSection { get; private set; }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        SectionShownAtStartup = AreaToBeShownAtStartup;
        AnimateToSection(AreaToBeShownAtStartup);
        ListProducts();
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

    /// <summary>
    /// One line per product sold for soft currency, and per deal in the deals section: its
    /// purchase id, quantity and price.
    /// </summary>
    public void ListProducts()
    {
        StringBuilder text = new StringBuilder();
        foreach (ConfigurationRow row in ConfigurationParser.GetList("shopList"))
        {
            string id = row.GetString("id");
            int price = SoftPurchasesManager.GetSoftPrice(id, false);
            if (price >= 0)
            {
                text.Append(id).Append(" x").Append(row.GetInt("quantity", 1)).Append(": ").Append(price).Append('\n');
            }
        }
        tfProducts.text = text.ToString().TrimEnd();
        tfDeals.text = string.Join("\n", Manager<DealsManager>.Get().Deals.ConvertAll(deal => deal.product_id + " x" + deal.quantity + ": " + deal.price));
    }

    public void ToggleAddedFooter(bool show)
    {
        addedFooter.SetActive(show);
    }
}
