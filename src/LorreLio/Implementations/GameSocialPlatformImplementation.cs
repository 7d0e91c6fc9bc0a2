/*
 * Contract for a platform's game social service, covering initialisation with two enable flags,
 * login, achievement and leaderboard screens, revealing, unlocking or progressing achievements,
 * and reporting scores. Calls that produce a result report it through an Action<bool> callback,
 * while the two UI calls take a plain Action for dismissal.
 */
using System;

namespace LorreLio.Implementations
{
    public interface GameSocialPlatformImplementation
    {
        void Init(bool enableGooglePlayGames, bool enableSavedGames);

        void LogIn(Action<bool> callback);

        void OnApplicationResumed();

        bool IsLoggedIn { get; }

        void ShowAchievementsUI(Action onDismissedCallback);

        void RevealAchievement(string achievementId, Action<bool> callback);

        void UnlockAchievement(string achievementId, Action<bool> callback);

        void ProgressAchievement(string achievementId, float value, Action<bool> callback);

        void ShowLeaderboardsUI(Action onDismissedCallback);

        void ReportScore(string leaderboardId, long score, Action<bool> callback);
    }
}
