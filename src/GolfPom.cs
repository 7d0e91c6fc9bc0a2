// Plain stand-in for the promotions service's "promo of the moment" (an outside service not served here): no offer.
/// <summary>
/// The "promo of the moment" shop offer, switched on by the general config (pomPromoIsEnabled).
/// Its offers come from the promotions service, which is not served here.
/// </summary>
public class GolfPom : Manager<GolfPom>
{
    public static new GolfPom Instance
    {
        get { return Get(); }
    }

    public bool ShouldShowExtraBadgeForPendingRequest { get; private set; }

    public bool ExistsActivePromo
    {
        get { return ConfigurationManager.Instance.GetPomIsEnabled() && ShouldShowExtraBadgeForPendingRequest; }
    }
}
