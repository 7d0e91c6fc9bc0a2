/*
 * Keeps a list of golf players, and on each update sorts it and gives every player a 1-based rank
 * from its position. Initialize fills the list from GameManager, and players leave it through
 * RemovePlayer.
 */
using System.Collections.Generic;
using System.Linq;

public class IngameRankManager
{

    List<GolfPlayer> PlayersList = new List<GolfPlayer>();
    public List<int> Rank;
    public Dictionary<int, int> PlayerRankById;

    public void Initialize()
    {
        PlayersList.Clear();
        PlayersList.AddRange(GameManager.Instance.GetPlayers());
        // The own player is appended after the others, so on a full tie it keeps the later place,
        // since LINQ's ordering is stable.
        PlayersList.Add(GameManager.Instance.ThePlayer);
    }

    public void RemovePlayer(GolfPlayer golfPlayerRef)
    {
        if (PlayersList != null)
        {
            if (PlayersList.Contains(golfPlayerRef))
            {
                PlayersList.Remove(golfPlayerRef);
            }
        }
    }

    public void UpdateUsersRank()
    {

        if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush)
        {
            this.PlayersList = PlayersList.OrderByDescending(x => x.HoleCounter).ThenBy(x => x.DistanceFromGoal).ThenBy(x => x.HoleInTime).ToList();
        }
        else
        {
            // Outside rush, the furthest hole completed comes first, then the lower total score,
            // then the shorter HoleInTime. A score of 0 counts as 100, so a player with 72 ranks
            // above one with no score yet.
            this.PlayersList = PlayersList.OrderByDescending(x => x.LastHoleCompleted).ThenBy(x => x.TotalScore == 0 ? 100 : x.TotalScore).ThenBy(x => x.HoleInTime).ToList();
        }
        for (int i = 0; i < this.PlayersList.Count; i++)
        {

            GolfPlayer p = this.PlayersList[i];

            p.SetRank(i + 1);
        }

    }

}
