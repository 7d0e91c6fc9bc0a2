// Plain stand-in for the promotions service (an outside service not served here): only the shipped promo files.
using System.Collections.Generic;

/// <summary>
/// The promotions the configuration ships (one promo system file each). A promo system whose file
/// has content is an active common promo; changes refresh the shop badge.
/// </summary>
public class GolfPromotions : Manager<GolfPromotions>
{
    public static new GolfPromotions Instance
    {
        get { return Get(); }
    }

    private List<ConfigurationManager.PromoSystemData> commonPromos = new List<ConfigurationManager.PromoSystemData>();

    public List<ConfigurationManager.PromoSystemData> GetAllCommonPromos()
    {
        return commonPromos;
    }

    public void OnConfigDataParsed(bool justDownloaded)
    {
        commonPromos.Clear();
        foreach (ConfigurationManager.PromoSystemData promo in ConfigurationManager.Instance.GetMcPromoSystemData().Values)
        {
            if (!string.IsNullOrEmpty(promo.LatestDataString))
                commonPromos.Add(promo);
        }
        GolfPromoBadgeManager.Instance.Refresh();
    }

    public void TriggerOnSessionStateEvents(bool isFirstSessionEver)
    {
        GolfPromoBadgeManager.Instance.Refresh();
    }

    public void TriggerLevelUpPromotionEvents()
    {
        GolfPromoBadgeManager.Instance.Refresh();
    }
}
