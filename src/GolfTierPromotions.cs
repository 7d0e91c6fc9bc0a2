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

    public int LastWonTierId { get; private set; }

    public bool ShouldShowExtraBadgeForPendingRequest { get; private set; }

    public void OnMatchWon(int tierId)
    {
        LastWonTierId = tierId;
    }
}
