// Plain stand-in for the promotions service's tier offers (an outside service not served here): no offer.
/// <summary>
/// Tier promotions offered after wins in a tier. The offer is asked of the promotions service,
/// which is not served here, so no request is ever pending.
/// </summary>
public class GolfTierPromotions : Manager<GolfTierPromotions>
{
    public static new GolfTierPromotions Instance
    {
        get { return Get(); }
    }

    public bool ShouldShowExtraBadgeForPendingRequest { get; private set; }

    /// <summary>
    /// A win would ask the promotions service for this tier's offer; there is none to ask here.
    /// </summary>
    public void OnMatchWon(int tierId)
    {
    }
}
