/*
 * Holds a club's static configuration together with the player's owned copy of it, and derives
 * stats, progress and costs from the card quantity and level. ClubConfig supplies per-level
 * arrays: AccuracyLevels, PowerLevels and GuidelineLevels hold stat values, LevelValues holds card
 * thresholds, and UpgradeCosts and ProductData.CurrencyList hold upgrade prices. Club indexes the
 * stat and cost arrays with Level - 1, so Level 1 reads index 0, and measures progress by
 * comparing Quantity against LevelValues. Icon and colour lookups go through DatabaseHandler and
 * fall back to defaults when nothing is found.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ClubConfig
{
    public int Id;
    public int QuantityId;
    public string UpgradePurchaseTag;
    public string DealPurchaseTag;
    public string Tag;

    public CustomizationItemRarity Rarity;
    public int LevelToUnlock;

    public TerrainType Terrain;

    public int[] AccuracyLevels;
    public int[] PowerLevels;
    public int[] GuidelineLevels;
    /// <summary>
    /// Card thresholds per level, read as running totals; the array's length defines MaxLevel.
    /// </summary>
    public int[] LevelValues;

    public int MinClientVersion;
    public int MinTier;
    public string AssetBundlePakageName;

    public PurchaseUpgradesDataConfig ProductData;
    public int[] UpgradeCosts;

    public int MaxLevel
    {
        get { return LevelValues.Length; }
    }

    /// <summary>
    /// For example, Id 3 and Tag "Driver" give " ID: 3 TAG: driver".
    /// </summary>
    public string toString()
    {
        string text = string.Empty;
        text += " ID: " + Id;
        text += " TAG: " + Tag.ToLower();


        return text;
    }
}

public class Club
{
    public TerrainType Terrain; //tipo de campo

    public ClubConfig Config;

    public ClubStatGuideLineConfig CurrentGuidelineStats;
    public ClubStatPowerConfig CurrentPowerStats;
    public ClubStatAccuracyConfig CurrentAccuracyStats;

    public int ID;
    /// <summary>
    /// Caches the customization model found by the lowercased Tag; while nothing matches it stays
    /// null and is looked up again on each call.
    /// </summary>
    private CharacterCustomizationModelSO ballModelSO;

    /// <summary>
    /// The three-argument constructor sets this equal to Quantity; getQuantity(true) reads it
    /// instead of Quantity.
    /// </summary>
    public int PrevQuantity;
    public int Quantity;
    public int Level;
    public int SkillPower;
    public int SkillAccuracy;
    public int SkillGuideline;

    public Club()
    {
    }

    public Club(ClubConfig cfg)
    {
        Config = cfg;
        Terrain = cfg.Terrain;
        ID = cfg.Id;
    }

    public Club(ClubConfig cfg, int quantity, int level = 0)
    {
        Config = cfg;
        Terrain = cfg.Terrain;
        ID = cfg.Id;
        Quantity = quantity;
        PrevQuantity = quantity;
        Level = level;
    }

    /// <summary>
    /// Clamps Level - 1 into the array, so Levels 0 and 1 both read index 0 and a Level past the
    /// end reads the last value; with 5 entries, Level 7 reads index 4.
    /// </summary>
    public int GetAccuracyLevel()
    {
        var level = Mathf.Clamp(Level - 1, 0, Config.AccuracyLevels.Length - 1);
        var val = Config.AccuracyLevels[level];
        return val;
    }

    public int GetPowerLevel()
    {
        var level = Mathf.Clamp(Level - 1, 0, Config.PowerLevels.Length - 1);
        var val = Config.PowerLevels[level];
        return val;
    }

    public int GetGuidelineLevel()
    {
        var level = Mathf.Clamp(Level - 1, 0, Config.GuidelineLevels.Length - 1);
        var val = Config.GuidelineLevels[level];
        return val;
    }

    public Sprite GetClubIconForUi()
    {
        if (!ballModelSO)
        {
            ballModelSO = CharacterCustomizationManager.Get().GetCustomizationModel(Config.Tag.ToLower());
        }

        if (ballModelSO == null)
        {
            Debug.LogError("GetClubIconForUi NOT FOUND FOR >>> " + Config.Tag.ToLower());
            return UIManager.Instance.DefaultSprite;
        }


        return ballModelSO.EquipIcon;
    }

    public Sprite GetTerrainIcon()
    {
        Sprite terrainSprite = null;
        try
        {
            // Any exception from the lookup, such as a missing entry, is logged and answered with
            // the default sprite, and so is a null icon. This method keys by Config.Terrain, while
            // the colour methods use the Terrain field.
            terrainSprite = DatabaseHandler.GetDatabaseOfType<UIClubsTerrainDatabase>().Get<UIClubsTerrainData>(Config.Terrain.ToString()).TerrainIcon;
        }
        catch (Exception e)
        {
            Debug.Log("NOT FOUND >>> " + e);
            return UIManager.Instance.DefaultSprite;
        }

        if (terrainSprite == null)
        {
            return UIManager.Instance.DefaultSprite;
        }


        return terrainSprite;
    }

    public Color GetTerrainIconBgColor()
    {


        Color color = Color.white;
        try
        {
            // Falls back to white when the lookup throws.
            color = DatabaseHandler.GetDatabaseOfType<UIClubsTerrainDatabase>().Get<UIClubsTerrainData>(Terrain.ToString()).TerrainBgColor;
        }
        catch (Exception e)
        {
            Debug.Log("NOT FOUND >>> " + e);
            return Color.white;
        }

        return color;
    }


    public Color GetTerrainIconBgColorLine()
    {
        Color color = Color.white;
        try
        {
            color = DatabaseHandler.GetDatabaseOfType<UIClubsTerrainDatabase>().Get<UIClubsTerrainData>(Terrain.ToString()).TerrainBgColorLine;
        }
        catch (Exception e)
        {
            Debug.Log("NOT FOUND >>> " + e);
            return Color.white;
        }

        return color;
    }

    public bool IsUnLocked()
    {
        return Quantity > 0;
    }

    public bool IsOwned()
    {
        return Quantity > 0;
    }

    public bool IsUnactive()
    {
        return !IsOwned() && IsUnLocked();
    }


    /// <summary>
    /// Stores the same clamped lookups as the three Get*Level methods into the Skill fields that
    /// getStatsSum adds up.
    /// </summary>
    public void updateSkillValues()
    {
        var clubLevel = Level - 1;

        var accLevel = clubLevel;
        var powerLevel = clubLevel;
        var guideLevel = clubLevel;

        accLevel = Mathf.Clamp(accLevel, 0, Config.AccuracyLevels.Length - 1);
        powerLevel = Mathf.Clamp(powerLevel, 0, Config.PowerLevels.Length - 1);
        guideLevel = Mathf.Clamp(guideLevel, 0, Config.GuidelineLevels.Length - 1);

        SkillAccuracy = Config.AccuracyLevels[accLevel];
        SkillPower = Config.PowerLevels[powerLevel];
        SkillGuideline = Config.GuidelineLevels[guideLevel];
    }

    /// <summary>
    /// Indexes with Level itself, one past the current stat index, so it yields the next level's
    /// value; Level 2 with extra 1 reads index 3, clamped to the last entry.
    /// </summary>
    public int NextUpgradePower(int extra = 0)
    {
        return Config.PowerLevels[Mathf.Clamp(Level + extra, 0, Config.PowerLevels.Length - 1)];
    }

    public int NextUpgradeGuideline(int extra = 0)
    {
        return Config.GuidelineLevels[Mathf.Clamp(Level + extra, 0, Config.GuidelineLevels.Length - 1)];
    }

    public int NextUpgradeAccuracy(int extra = 0)
    {
        return Config.AccuracyLevels[Mathf.Clamp(Level + extra, 0, Config.AccuracyLevels.Length - 1)];
    }

    public int getCurrentLevel()
    {
        return Level;
    }

    /// <summary>
    /// Counts thresholds met from the start and stops at the first miss; LevelValues {1, 5, 10}
    /// with Quantity 6 gives 2.
    /// </summary>
    public int getLevelFromQuantity()
    {
        int[] levelQuantities = Config.LevelValues;
        var lvl = 0;
        for (int i = 0; i < levelQuantities.Length; i++)
        {
            if (Quantity >= levelQuantities[i])
            {
                lvl++;
            }
            else
            {
                break;
            }
        }
        return lvl;
    }

    //Obtains how many cards the player need to reach the next level
    public int getQuantityForTheNextLevel(int plusExtra = 0)
    {
        // Returns the card gap between the thresholds around the level reached with plusExtra.
        // With {1, 5, 10, 20}, Level 2 gives 10 - 5 = 5, and Level 0 with plusExtra 1 gives 5 - 1
        // = 4. Level 0 with no extra returns 1.
        int[] levelQuantities = Config.LevelValues;

        var lvl = getCurrentLevel();

        int currentLevelMinimumCardQuantity = 0;
        if (lvl < Config.MaxLevel)
        {
            currentLevelMinimumCardQuantity = levelQuantities[Mathf.Clamp(lvl + plusExtra, 0, levelQuantities.Length - 1)];
        }

        int pastLevelMinimumCardsQuantity = 0;
        if (lvl > 0)
        {
            pastLevelMinimumCardsQuantity = levelQuantities[Mathf.Clamp(lvl - 1 + plusExtra, 0, levelQuantities.Length - 1)];
        }
        else if (plusExtra > 0)
        {
            pastLevelMinimumCardsQuantity = levelQuantities[Mathf.Clamp((plusExtra) - 1, 0, levelQuantities.Length - 1)];
        }
        else
        {
            return 1;
        }

        return (currentLevelMinimumCardQuantity - pastLevelMinimumCardsQuantity);
    }

    //Obtains how many cards the player need for reach level
    public int getQuantityForLevel(int level)
    {
        // Counts the cards between this level's threshold and the one before it. With {1, 5, 10,
        // 20}, level 2 gives 10 - 5 = 5 and level 0 gives 1. At or past MaxLevel the upper value
        // becomes -1 and an error is logged.
        int[] levelQuantities = Config.LevelValues;
        var nextLevelMinimumCardQuantity = 0;
        if (level < Config.MaxLevel)
        {
            nextLevelMinimumCardQuantity = levelQuantities[Mathf.Clamp(level, 0, levelQuantities.Length - 1)];
        }
        else
        {
            nextLevelMinimumCardQuantity = -1;
            Debug.LogError("[BALL] Skill Is MAXIMIZED");
        }

        var alreadyLevelMinimumCardQuantity = 0;
        if (level > 0)
        {
            alreadyLevelMinimumCardQuantity = levelQuantities[Mathf.Clamp(level - 1, 0, levelQuantities.Length - 1)];
        }

        return (nextLevelMinimumCardQuantity - alreadyLevelMinimumCardQuantity);
    }

    public int getQuantity(bool usePrev = false)
    {
        // Counts the cards held beyond the threshold at index Level - 1, once that index is at
        // least 1. With {1, 5, 10, 20}, Level 3 and Quantity 12 give 12 - 10 = 2, while Level 0 or
        // 1 subtracts nothing.
        int[] levelQuantities = Config.LevelValues;

        var lvl = getCurrentLevel() - 1;

        int alreadyLevelMinimumCardQuantity = 0;
        if (lvl >= 1)
        {
            alreadyLevelMinimumCardQuantity = levelQuantities[Mathf.Clamp(lvl, 0, levelQuantities.Length - 1)];
        }
        else
        {
            alreadyLevelMinimumCardQuantity = 0;
        }

        return (usePrev ? PrevQuantity : Quantity) - alreadyLevelMinimumCardQuantity;
    }


    public bool CanLevelUp()
    {
        // Level 0 never reports an upgrade. Otherwise the result is true when the quantity reaches
        // more thresholds than Level; for example, Level 2 with Quantity 10 against {1, 5, 10}
        // counts 3.
        if (Level > 0)
        {
            return Level < getLevelFromQuantity();
        }
        return false;
    }

    public int UpgradeCost
    {
        get
        {
            // Cost for leaving the current level, indexed by Level - 1 and clamped like the stat
            // lookups.
            return Config.UpgradeCosts[Mathf.Clamp(getCurrentLevel() - 1, 0, Config.UpgradeCosts.Length - 1)];
        }
    }

    public CostData.CurrencyTypes CostType
    {
        get
        {
            // Picks the currency entry for the current level; the text "cash" maps to enum value 1
            // and anything else to 0.
            string UpgradeTag = Config.ProductData.CurrencyList[Mathf.Clamp(getCurrentLevel() - 1, 0, Config.ProductData.CurrencyList.Length - 1)];
            return (CostData.CurrencyTypes)(UpgradeTag == "cash" ? 1 : 0);
        }
    }

    public float getStatsSum()
    {
        // Adds 0.5 when CanLevelUp is true; for example, 3 + 2 + 4 gives 9, or 9.5 with an upgrade
        // pending. The Skill fields hold whatever updateSkillValues last stored.
        return (SkillPower + SkillGuideline + SkillAccuracy + (CanLevelUp() ? 0.5f : 0));
    }
}
