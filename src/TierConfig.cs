using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tier (table) of one gameplay type: entry fee, prizes, XP, unlock level, its environment and
/// the look of its card. PackageName empty means the tier images ship with the game.
/// </summary>
public class TierConfig
{
    public int ID;
    public int ScrollIdx;
    public GameManager.GameplayTypes GameplayType;
    public int Environment;
    public int LevelLock;
    public int Fee;
    public int[] Prizes;
    public List<int> RewardXpWin;
    public int[] UnlockDifficulties;
    public string PackageName;
    public string InternalTierLogoSpriteName;
    public string InternalTierSnapSpriteName;
    public string DisplayName;
    public Color BgColor;
    public Color ImgStrokeColor;
    public Color BgBoxColor;
    public Color FontShadowColor;
    public int PopulationMin;
    public int PopulationMax;

    /// <summary>
    /// The players-online figure shown on the card: a value between PopulationMin and
    /// PopulationMax, both included.
    /// </summary>
    public int GetTierDisplayPopulation()
    {
        return Random.Range(PopulationMin, Mathf.Max(PopulationMin, PopulationMax) + 1);
    }
}
