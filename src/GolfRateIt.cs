/*
 * Decides when to ask for a store rating. OnSessionState records the server switch and the session
 * start time, and raises a session count kept in PlayerPrefs. OnNewGameStarted and OnGameFinished
 * bracket each match, and each win raises two win counters and checks ShouldAsk. Ask saves a popup
 * count for the client version and the time it asked, then restarts the wins-since-popup count.
 */
using System;
using UnityEngine;

/// <summary>
/// Asks for a store rating after enough won matches, by the rules of the general config
/// (rateIsEnabled, rateMin*, rateDaysIntervalBeforeAskingAgain, rateMaxPopupsPerVersion) and only
/// when the server allows it for this player.
/// </summary>
public class GolfRateIt : Manager<GolfRateIt>
{
    public static new GolfRateIt Instance
    {
        get { return Get(); }
    }

    private const string k_sessions = "rate_sessions";
    /// <summary>
    /// The client version is appended to this prefix, so each version keeps its own popup count for
    /// the per-version limit.
    /// </summary>
    private const string k_popups = "rate_popups_";
    private const string k_lastAsked = "rate_last_asked";

    private bool serverEnabled;
    private float sessionStartTime;
    private int wonSinceStart;
    private int wonSinceLastPopup;
    private bool matchInProgress;

    public void OnSessionState(bool rateItEnabled)
    {
        serverEnabled = rateItEnabled;
        // The minimum connection time is measured from the latest session state, not from app
        // start.
        sessionStartTime = Time.realtimeSinceStartup;
        PlayerPrefs.SetInt(k_sessions, PlayerPrefs.GetInt(k_sessions, 0) + 1);
        PlayerPrefs.Save();
    }

    public void OnNewGameStarted()
    {
        matchInProgress = true;
    }

    public void OnGameFinished(bool won)
    {
        matchInProgress = false;
        // A loss only ends the match; no counter moves.
        if (!won)
            return;

        wonSinceStart++;
        wonSinceLastPopup++;
        if (ShouldAsk())
            Ask();
    }

    private bool ShouldAsk()
    {
        ConfigurationManager config = ConfigurationManager.Instance;
        if (!serverEnabled || matchInProgress || !config.GetRateIsEnabled())
            return false;

        string versionKey = k_popups + GolfNetworkManager.CLIENT_VERSION;
        bool askedBefore = PlayerPrefs.HasKey(k_lastAsked);
        // The last ask is stored as UTC ticks. If the player was never asked, MaxValue passes any
        // day interval.
        double daysSinceAsked = askedBefore ? (DateTime.UtcNow - new DateTime(long.Parse(PlayerPrefs.GetString(k_lastAsked)))).TotalDays : double.MaxValue;

        return wonSinceStart >= config.GetRateMinGamesWonSinceStart()
            && (!askedBefore || wonSinceLastPopup >= config.GetRateMinGamesWonSinceLastPopup())
            && Time.realtimeSinceStartup - sessionStartTime >= config.GetRateMinConnectionTimeSeconds()
            && PlayerPrefs.GetInt(k_sessions, 0) >= config.GetRateNumMinimumSessionStarts()
            && daysSinceAsked >= config.GetRateDaysIntervalBeforeAskingAgain()
            && PlayerPrefs.GetInt(versionKey, 0) < config.GetRateMaxPopupsPerVersion();
    }

    /// <summary>
    /// The store's own rating dialog; there is no store here, so the request is logged.
    /// </summary>
    private void Ask()
    {
        string versionKey = k_popups + GolfNetworkManager.CLIENT_VERSION;
        PlayerPrefs.SetInt(versionKey, PlayerPrefs.GetInt(versionKey, 0) + 1);
        PlayerPrefs.SetString(k_lastAsked, DateTime.UtcNow.Ticks.ToString());
        PlayerPrefs.Save();
        // wonSinceStart is not reset, so later asks are limited by wins since the last popup, the
        // day interval and the per-version cap.
        wonSinceLastPopup = 0;
        Debug.Log("RateIt: asking for a store rating");
    }
}
