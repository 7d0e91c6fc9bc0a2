/// <summary>
/// Tabs of the customization page; analytics spells the clubs tab CLUBS.
/// </summary>
public enum CustomizationTabs
{
    Clubs,
    Skins,
    Trails,
    Effects,
    CLUBS = Clubs
}
