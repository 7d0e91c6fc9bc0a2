using System.Collections.Generic;

/// <summary>
/// Customization items from the "customizationList" sheet, keyed by item id; a repeated id throws.
/// Clubs take their upgrade tags and rarity from the item with their id.
/// </summary>
public class CustomizationDataHandler : ConfigHandler
{
    private Dictionary<int, CustomizationItemConfig> items;

    public override void OnConfigFileProcessed()
    {
        items = new Dictionary<int, CustomizationItemConfig>();
        foreach (ConfigurationRow row in ConfigurationParser.GetList("customizationList", false))
        {
            CustomizationItemConfig config = new CustomizationItemConfig
            {
                Package = row.GetString("package"),
                UpgradePurchaseTag = row.GetString("upgradePurchaseTag"),
                DealPurchaseTag = row.GetString("dealPurchaseTag"),
                Rarity = row.GetEnum<CustomizationItemRarity>("rarity"),
            };
            items.Add(row.GetInt("id", 0), config);
        }
    }

    public Dictionary<int, CustomizationItemConfig> GetItems()
    {
        return items;
    }
}
