using System.Collections.Generic;

/// <summary>
/// Level rewards from "xpProgressionList", in row order: entry i is the reward for reaching level
/// i + 1, so the rows must be sorted by level.
/// </summary>
public class XPProgressionConfigurationHandler : ConfigHandler
{
    public class LevelProgressConfig
    {
        public int Level;
        public int Xp;
        public int SoftCurrencyAward;
        public int HardCurrencyAward;
    }

    public List<LevelProgressConfig> progressDictionary { get; set; }

    public override void OnConfigFileProcessed()
    {
        progressDictionary = new List<LevelProgressConfig>();
        foreach (ConfigurationRow row in ConfigurationParser.GetList("xpProgressionList", false))
        {
            progressDictionary.Add(new LevelProgressConfig
            {
                Level = row.GetInt("level", 0),
                Xp = row.GetInt("xp", 0),
                SoftCurrencyAward = row.GetInt("softCurrencyAward", 0),
                HardCurrencyAward = row.GetInt("hardCurrencyAward", 0),
            });
        }
    }
}
