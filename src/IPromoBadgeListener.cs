/// <summary>
/// A shop button that shows the promotions badge (UIFooter).
/// </summary>
public interface IPromoBadgeListener
{
    void OnRefreshBadgeState();
}
