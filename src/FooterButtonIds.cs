/// <summary>
/// Footer buttons, in the order of UIFooter.footerButtons.
/// </summary>
public enum FooterButtonIds
{
    SHOP,
    CUSTOMIZE,
    HOME,
    SOCIAL,
    LEADERBOARD,
}
