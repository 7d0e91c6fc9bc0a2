/// <summary>
/// Base of the in-game flyers: short banners over the match, shown one at a time by
/// UIFlyersRequestsManager for Duration seconds.
/// </summary>
public class UIFlyer : UIPopup
{
    public float Duration = 1.5f;
}
