/*
 * Rebuilds the tier table from the "tiersList" sheet each time the configuration is processed.
 * Each row becomes one TierConfig: numbers, comma-separated int lists and enums are read from the
 * row, and the four card colours are parsed from hex strings. Callers look tiers up by ID through
 * the resulting dictionary.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Tiers from the "tiersList" sheet, keyed by id; a repeated id throws.
/// </summary>
public class TiersConfigurationHandler : ConfigHandler
{
    /// <summary>
    /// Null until OnConfigFileProcessed has run once.
    /// </summary>
    public Dictionary<int, TierConfig> TiersConfigByID { get; set; }

    public override void OnConfigFileProcessed()
    {
        // A new dictionary on every run, so a reprocessed file does not collide with the IDs of
        // the previous run.
        TiersConfigByID = new Dictionary<int, TierConfig>();
        foreach (ConfigurationRow row in ConfigurationParser.GetList("tiersList", false))
        {
            TierConfig config = new TierConfig
            {
                ID = row.GetInt("id", 0),
                ScrollIdx = row.GetInt("scrollIdx", 0),
                GameplayType = row.GetEnum<GameManager.GameplayTypes>("gameplayType"),
                Environment = row.GetInt("environment", 0),
                LevelLock = row.GetInt("levelLock", 0),
                Fee = row.GetInt("fee", 0),
                Prizes = row.GetIntArray("prizes", ','),
                RewardXpWin = new List<int>(row.GetIntArray("rewardXpWin", ',')),
                UnlockDifficulties = row.GetIntArray("unlockDifficulties", ','),
                PackageName = row.GetString("packageName"),
                InternalTierLogoSpriteName = row.GetString("logoSprite"),
                InternalTierSnapSpriteName = row.GetString("snapSprite"),
                DisplayName = row.GetString("displayName"),
                BgColor = ParseColor(row.GetString("bgColor")),
                ImgStrokeColor = ParseColor(row.GetString("imgStrokeColor")),
                BgBoxColor = ParseColor(row.GetString("bgBoxColor")),
                FontShadowColor = ParseColor(row.GetString("fontShadowColor")),
                PopulationMin = row.GetInt("populationMin", 0),
                PopulationMax = row.GetInt("populationMax", 0),
            };
            // Add throws ArgumentException on a repeated ID. A row without "id" gets ID 0.
            TiersConfigByID.Add(config.ID, config);
        }
    }

    /// <summary>
    /// "#RRGGBB" or "#RRGGBBAA"; anything else is white.
    /// </summary>
    private static Color ParseColor(string html)
    {
        uint rgba;
        // Surrounding spaces and every leading '#' are removed, so "  #FF8000 " becomes "FF8000".
        string hex = html.Trim().TrimStart('#');
        if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgba))
            return new Color(1f, 1f, 1f, 1f);

        // Six digits carry no alpha, so the value shifts up one byte and gets an opaque alpha:
        // 0xFF8000 becomes 0xFF8000FF.
        if (hex.Length == 6)
            rgba = (rgba << 8) | 0xFF;
        // Each byte maps to the range 0 to 1 by dividing by 255. For example, 0x80 gives 128/255,
        // about 0.502.
        return new Color((rgba >> 24) / 255f, ((rgba >> 16) & 0xFF) / 255f, ((rgba >> 8) & 0xFF) / 255f, (rgba & 0xFF) / 255f);
    }
}
