using System.Collections.Generic;

namespace GolfAnalyticsUtils.EventsData
{
    /// <summary>
    /// Accumulates one match for the client match event: its id, the holes played in order, the
    /// shots per hole and the holes completed.
    /// </summary>
    public class MatchData
    {
        public MatchData()
        {
            Holes = new List<string>();
            ShotsPerHole = new List<int>();
            Clear();
        }

        public string MatchId { get; private set; }
        public List<string> Holes { get; private set; }
        public List<int> ShotsPerHole { get; private set; }
        public int HolesReached { get; private set; }

        // PUBLIC METHODS

        public void Clear()
        {
            MatchId = string.Empty;
            Holes.Clear();
            ShotsPerHole.Clear();
            HolesReached = 0;
        }

        public void OnGameStarting(string matchId)
        {
            MatchId = matchId ?? string.Empty;
        }

        public void OnNextHole(string holeName)
        {
            Holes.Add(holeName);
            ShotsPerHole.Add(0);
        }

        public void OnShot()
        {
            // A shot before any hole was assigned has no hole to count against.
            if (ShotsPerHole.Count > 0)
            {
                ShotsPerHole[ShotsPerHole.Count - 1]++;
            }
        }

        public void OnHoleReached()
        {
            HolesReached++;
        }
    }
}
