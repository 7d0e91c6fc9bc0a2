/*
 * Reads ball power rows from the "perksList" configuration list into a dictionary keyed by id,
 * then serves them by id or as a new list.
 */
using System.Collections.Generic;

public class BallPowersConfigsHandler : ConfigHandler
{
    /// <summary>
    /// Initialized inline so the dictionary already exists when the base constructor calls
    /// OnConfigFileProcessed.
    /// </summary>
    private Dictionary<int, BallPowerConfig> powersConfigByID = new Dictionary<int, BallPowerConfig>();

    public List<BallPowerConfig> AllBallPowerList()
    {
        List<BallPowerConfig> ballPowerConfigs = new List<BallPowerConfig>();
        ballPowerConfigs.AddRange(powersConfigByID.Values);
        return ballPowerConfigs;
    }

    public BallPowerConfig GetBallPowerConfig(int id)
    {
        // An id with no row makes the indexer throw.
        return powersConfigByID[id];
    }

    public override void OnConfigFileProcessed()
    {
        List<ConfigurationRow> rows = ConfigurationParser.GetList("perksList", false);

        foreach(ConfigurationRow row in rows)
        {
            BallPowerConfig config = new BallPowerConfig();
            config.ID = row.GetInt("id", 0);
            config.DisplayName = row.GetString("name");
            // A repeated id makes Add throw.
            powersConfigByID.Add(config.ID, config);
        }
    }

}
