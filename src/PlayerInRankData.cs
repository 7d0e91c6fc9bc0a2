/// <summary>
/// One row of a match ranking: the player, position, points and time.
/// </summary>
public class PlayerInRankData
{
    public GolfPlayer Player;
    public int rank;
    public int score;
    public float time;
}
