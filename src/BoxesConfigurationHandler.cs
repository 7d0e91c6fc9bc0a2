/*
 * Parses two configuration lists, "bagsList" into plain box configs and "timedBagsList" into timed
 * box configs, each stored in its own dictionary keyed by id. The lookups by id return null for
 * unknown ids instead of throwing, and a box can also be found by category through a linear scan
 * of the plain boxes.
 */
using System.Text;
using System.Collections.Generic;

public class BoxesConfigurationHandler : ConfigHandler
{
    private Dictionary<int, BoxConfig> boxesDictionary;
    private Dictionary<int, TimedBoxConfig> timedBoxesDictionary;

    public override void OnConfigFileProcessed()
    {
        boxesDictionary = new Dictionary<int, BoxConfig>();
        List<ConfigurationRow> rows = ConfigurationParser.GetList("bagsList", false);
        foreach (ConfigurationRow row in rows)
        {
            BoxConfig config = parseBoxConfig(row);
            // A repeated id in "bagsList" makes Add throw and stops parsing of later rows and of
            // the timed list.
            boxesDictionary.Add(config.ID, config);
        }

        timedBoxesDictionary = new Dictionary<int, TimedBoxConfig>();
        rows = ConfigurationParser.GetList("timedBagsList", false);
        foreach (ConfigurationRow row in rows)
        {
            TimedBoxConfig config = parseTimedBoxConfig(row);
            // A repeated id in "timedBagsList" also makes Add throw.
            timedBoxesDictionary.Add(config.ID, config);
        }
    }

    private BoxConfig parseBoxConfig(ConfigurationRow row)
    {
        BoxConfig boxConfig = new BoxConfig
        {
            ID = row.GetInt("id", 0),
            Category = row.GetEnum<BoxCategory>("itemsType"),
            ItemsNumber = row.GetInt("itemsNumber", 0),
            PremiumCards = row.GetInt("premiumCards", 0),
            VipCards = row.GetInt("vipCards", 0),
        };

        return boxConfig;
    }

    private TimedBoxConfig parseTimedBoxConfig(ConfigurationRow row)
    {
        TimedBoxConfig config = new TimedBoxConfig();
        config.ID = row.GetInt("id", 0);
        config.ItemNumber = row.GetInt("itemsNumber", 0);
        // The category goes through SetCategory rather than a plain field assignment.
        config.SetCategory(row.GetEnum<BoxCategory>("category"));
        config.TierId = row.GetInt("tierId", 0);
        // The row's "time" column becomes TimeMax.
        config.TimeMax = row.GetInt("time", 0);
        config.OpenPriceType = row.GetString("priceType");
        config.OpenPricePerTime = row.GetInt("pricePerTime", 0);
        config.TimePerPrice = row.GetInt("timePerPrice", 0);
        config.coinsPrizeDesc = row.GetString("coinsPrizeDesc");
        config.cardsPrizeDesc = row.GetString("cardsPrizeDesc");
        config.cashPrizeDesc = row.GetString("cashPrizeDesc");
        config.canGetPremium = row.GetBool("canGetPremium");
        config.canGetVip = row.GetBool("canGetVip");   

        return config;
    }

    public BoxConfig GetBoxConfig(int id)
    {
        // Checked first so a missing id yields null rather than an exception.
        if (boxesDictionary.ContainsKey(id))
            return boxesDictionary[id];
        else
            return null;
    }

    public BoxConfig GetBoxConfig(BoxCategory cat)
    {
        // Returns the first box with this category in dictionary enumeration order, so with
        // several matches which one is returned is not fixed by this code.
        foreach (KeyValuePair<int, BoxConfig> pair in boxesDictionary)
        {
            if (pair.Value.Category == cat)
                return pair.Value;
        }

        // Null when no plain box has the category.
        return null;
    }

    public TimedBoxConfig GetTimedBoxConfig(int id)
    {
        // Same null-on-missing rule as for plain boxes.
        if (timedBoxesDictionary.ContainsKey(id))
            return timedBoxesDictionary[id];
        else
            return null;
    }
}
