namespace GolfAnalyticsUtils.EventsData
{
    /// <summary>
    /// Accumulates one matchmaking, from the queue request to its end: where it started, how long
    /// it took, the match it led to and how it ended.
    /// </summary>
    public class MatchMakingData
    {
        /// <summary>
        /// None means a match was found.
        /// </summary>
        public enum Result
        {
            None = 0,
            TimeOut,
            Quit,
        }

        public MatchMakingData()
        {
            Clear();
        }

        public string Origin { get; private set; }
        public string MatchId { get; private set; }
        public Result CurrentResult { get; private set; }
        public float Duration { get; private set; }

        // PRIVATE

        private float startTimeStamp;

        // PUBLIC METHODS

        public void Clear()
        {
            Origin = string.Empty;
            MatchId = string.Empty;
            CurrentResult = Result.None;
            Duration = 0.0f;
            startTimeStamp = 0.0f;
        }

        public void OnMatchMakingStart(string originPage)
        {
            startTimeStamp = PluginsUtils.GetNativeRealtimeSinceStartup();
            Origin = originPage ?? string.Empty;
        }

        public void SetMatchId(string matchId)
        {
            MatchId = matchId ?? string.Empty;
        }

        public void SetResult(Result result)
        {
            CurrentResult = result;
        }

        public void OnMatchMakingEnd()
        {
            Duration = PluginsUtils.GetNativeRealtimeSinceStartup() - startTimeStamp;
        }
    }
}
