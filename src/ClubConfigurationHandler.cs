/*
 * Turns the "club" list into club configs for the running client version, indexed three ways: a
 * list, a map by id and a map by terrain. Upgrade price rows from "purchasesUpgradesList" are
 * parsed first into a map keyed by type, because each club looks up its upgrade data while it is
 * parsed. Tags and rarity come from the customization item with the same id as the club. Rows
 * whose version range excludes the current client are skipped entirely.
 */
using System;
using System.Collections.Generic;

using golf;

public class ClubConfigurationHandler : ConfigHandler
{
    private Dictionary<string, PurchaseUpgradesDataConfig> purchaseUpgradesDictionary;

    public ClubConfigurationHandler()
    {
    }

    public List<ClubConfig> ClubConfigs { get; internal set; }
    public Dictionary<int, ClubConfig> ClubConfigsById { get; internal set; }
    public Dictionary<TerrainType, ClubConfig> ClubConfigsByTerrainType { get; internal set; }

    public override void OnConfigFileProcessed()
    {
        // Must run before the club loop: ParseClubConfig calls GetPurchaseUpgradesInfo, which
        // reads the dictionary built here.
        ParsePurchaseUpgradesList();

        ClubConfigs = new List<ClubConfig>();
        ClubConfigsById = new Dictionary<int, ClubConfig>();
        ClubConfigsByTerrainType = new Dictionary<TerrainType, ClubConfig>();

        int currentClientVersionId = ConfigurationManager.Instance.GetClientVersionId(GolfNetworkManager.CLIENT_VERSION);
        List<ConfigurationRow> rows = ConfigurationParser.GetList("club", false);
        foreach (ConfigurationRow row in rows)
        {
            int minClientVersion = row.GetInt("minClientVersion", 0);
            int maxClientVersion = row.GetInt("maxClientVersion", 0);
            // The range is inclusive: with min 3 and max 5, a current id of 5 keeps the row and 6
            // skips it.
            if (currentClientVersionId > maxClientVersion || currentClientVersionId < minClientVersion)
                continue;

            ClubConfig config = ParseClubConfig(row);
            ClubConfigs.Add(config);

            // Duplicate ids still go into ClubConfigs, but only the first row with an id enters
            // this map.
            if (!ClubConfigsById.ContainsKey(config.Id))
                ClubConfigsById.Add(config.Id, config);

            // Likewise, only the first kept club of each terrain is stored for that terrain.
            if (!ClubConfigsByTerrainType.ContainsKey(config.Terrain))
                ClubConfigsByTerrainType.Add(config.Terrain, config);
        }
    }

    private ClubConfig ParseClubConfig(ConfigurationRow row)
    {
        ClubConfig clubConfig = new ClubConfig();
        clubConfig.Id = row.GetInt("id", 0);
        clubConfig.QuantityId = row.GetInt("quantityId", 0);
        // Customization items are looked up by the club's id.
        if (ConfigurationManager.Instance.CustomizationConfigs.GetItems().ContainsKey(clubConfig.Id))
        {
            CustomizationItemConfig pair = ConfigurationManager.Instance.CustomizationConfigs.GetItems()[clubConfig.Id];

            clubConfig.UpgradePurchaseTag = pair.UpgradePurchaseTag;
            clubConfig.DealPurchaseTag = pair.DealPurchaseTag;
            clubConfig.Rarity = pair.Rarity;
        }
        else
        {
            // Without a customization item the tags are empty and rarity falls back to common.
            clubConfig.UpgradePurchaseTag = string.Empty;
            clubConfig.DealPurchaseTag = string.Empty;
            clubConfig.Rarity = CustomizationItemRarity.common;
        }

        // The tag is stored lowercased, whatever case the row uses.
        clubConfig.Tag = row.GetString("tag").ToLower();
        clubConfig.LevelToUnlock = row.GetInt("level", 0);
        clubConfig.Terrain = row.GetEnum<TerrainType>("type");
        // These arrays are read from comma-separated values.
        clubConfig.AccuracyLevels = row.GetIntArray("accuracy", ',');
        clubConfig.PowerLevels = row.GetIntArray("power", ',');
        clubConfig.GuidelineLevels = row.GetIntArray("guideline", ',');
        clubConfig.LevelValues = row.GetIntArray("maxValuePerLevel", ',');
        clubConfig.MinClientVersion = row.GetInt("minClientVersion", 0);
        clubConfig.MinTier = row.GetInt("minTier", 0);
        clubConfig.AssetBundlePakageName = row.GetString("package");

        clubConfig.ProductData = GetPurchaseUpgradesInfo(clubConfig.UpgradePurchaseTag);
        // With no upgrade row for the tag, UpgradeCosts is not assigned here.
        if (clubConfig.ProductData != null)
        {
            clubConfig.UpgradeCosts = clubConfig.ProductData.PriceList;
        }

        return clubConfig;
    }

    public PurchaseUpgradesDataConfig GetPurchaseUpgradesInfo(string upgradeType)
    {
        PurchaseUpgradesDataConfig config;
        // The null check comes first because TryGetValue throws on a null key.
        if (upgradeType != null && purchaseUpgradesDictionary.TryGetValue(upgradeType, out config))
            return config;
        // Unknown or null types yield null.
        return null;
    }

    private void ParsePurchaseUpgradesList()
    {
        purchaseUpgradesDictionary = new Dictionary<string, PurchaseUpgradesDataConfig>();
        List<ConfigurationRow> rows = ConfigurationParser.GetList("purchasesUpgradesList", false);
        foreach (ConfigurationRow row in rows)
        {
            PurchaseUpgradesDataConfig config = new PurchaseUpgradesDataConfig();
            config.Type = row.GetString("type");
            config.PriceList = row.GetIntArray("priceList", ',');
            config.CurrencyList = row.GetStringArray("currencyList", ',');
            // A repeated type makes Add throw.
            purchaseUpgradesDictionary.Add(config.Type, config);
        }
    }
}
