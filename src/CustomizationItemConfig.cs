/// <summary>
/// A customization item (ball, club, ...). Package "" or "none" means it ships with the game;
/// any other name is an asset bundle to download.
/// </summary>
public class CustomizationItemConfig
{
    public string Package;
    public string UpgradePurchaseTag;
    public string DealPurchaseTag;
    public CustomizationItemRarity Rarity;
}
