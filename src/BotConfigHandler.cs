/*
 * Builds one bot tuning record per row of the "bots" list and indexes it by difficulty level. Each
 * row's numeric fields are read as floats with a default argument of 0, and its "Difficulty" text
 * is parsed into the level enum to form the key. Get then returns the record for one level, so
 * every level a caller asks for needs its own row.
 */
using System;
using System.Collections.Generic;

using golf;

public class BotConfigHandler : ConfigHandler
{
    private Dictionary<ownership_info.level_type, BotConfig> botConfigsByBotLevel;

    public override void OnConfigFileProcessed()
    {
        // Created inside the method, so each call starts from an empty map and this field has no
        // inline initializer.
        this.botConfigsByBotLevel = new Dictionary<ownership_info.level_type, BotConfig>();

        List<ConfigurationRow> botsRows = ConfigurationParser.GetList("bots", false);
        for(int i=0; i<botsRows.Count; i++)
        {
            ConfigurationRow row = botsRows[i];
            BotConfig botConfig = new BotConfig();
            botConfig.WaitTimeMin = row.GetFloat("WaitTimeMin", 0.0f);
            botConfig.WaitTimeMax = row.GetFloat("WaitTimeMax", 0.0f);
            botConfig.EasyShotChance = row.GetFloat("EasyShotChance", 0.0f);
            botConfig.NormalShotChance = row.GetFloat("NormalShotChance", 0.0f);
            botConfig.HardShotChance = row.GetFloat("HardShotChance", 0.0f);
            botConfig.ShotErrorMin = row.GetFloat("ShotErrorMin", 0.0f);
            botConfig.ShotErrorMax = row.GetFloat("ShotErrorMax", 0.0f);
            botConfig.ShotPowerMinEasy = row.GetFloat("ShotPowerMinEasy", 0.0f);
            botConfig.ShotPowerMaxEasy = row.GetFloat("ShotPowerMaxEasy", 0.0f);
            botConfig.ShotPowerMinNormal = row.GetFloat("ShotPowerMinNormal", 0.0f);
            botConfig.ShotPowerMaxNormal = row.GetFloat("ShotPowerMaxNormal", 0.0f);
            botConfig.ShotPowerMinHard = row.GetFloat("ShotPowerMinHard", 0.0f);
            botConfig.ShotPowerMaxHard = row.GetFloat("ShotPowerMaxHard", 0.0f);
            botConfig.BackGroundSpeedMin = row.GetFloat("BackGroundSpeedMin", 0.0f);
            botConfig.BackGroundSpeedMax = row.GetFloat("BackGroundSpeedMax", 0.0f);
            
            // Enum.Parse is case-sensitive here and throws when the text matches no member name or
            // number.
            ownership_info.level_type botLevel = (ownership_info.level_type)Enum.Parse(typeof(ownership_info.level_type), row.GetString("Difficulty"));
            // Two rows with the same difficulty make Add throw.
            botConfigsByBotLevel.Add(botLevel, botConfig);
        }
    }

    public BotConfig Get(ownership_info.level_type botLevel)
    {
        // A level with no row makes the indexer throw rather than return null.
        return botConfigsByBotLevel[botLevel];
    }
}
