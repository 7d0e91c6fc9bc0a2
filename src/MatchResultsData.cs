using System.Collections.Generic;

/// <summary>
/// What the last match gave the local player, as GameManager fills it and the reward page shows it.
/// BoxEarned is the won bag id, -1 for none and -2 when a bag was won but every slot was full.
/// </summary>
public class MatchResultsData
{
    public GameManager.GameplayTypes GamePlayType;
    public TierConfig TierCfg;
    public List<PlayerInRankData> Ranks;
    public int PlayerRank;
    public int Winnings;
    public int XpEarned;
    public bool IsLevellingUp;
    public int PrevLevel;
    public int NewLevel;
    public bool WonGame;
    public int BoxEarned;
}
