/*
 * Fills one ranking row from PlayerInRankData and lets it switch between points and time. Setup
 * stores the score and the time, and TogglePoints swaps the shown text between them. The stopwatch
 * only reports a tap through OnStopWatchClick and leaves any reaction to its subscriber.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the reward page's ranking: position, name, avatar and points, with a stopwatch on
/// tied rows that switches the points to the time.
/// </summary>
public class UIRewardInfo : MonoBehaviour
{
    [SerializeField] private Text tfPosition;
    [SerializeField] private Text tfNick;
    [SerializeField] private Text tfPoints;
    [SerializeField] private Image avatar;
    [SerializeField] private GameObject playerHighlight;
    [SerializeField] private GameObject stopwatch;
    [SerializeField] private Animation anim;
    [SerializeField] private UIChatPlayer chatPlayer;

    public Action<int> OnStopWatchClick;
    public int CurrentScore { get; private set; }

    private float time;
    private bool showingTime;

    public void Setup(int position, string strNick, PlayerInRankData rankData, Sprite avatarSprite, bool isPlayer)
    {
        tfPosition.text = position.ToString();
        tfNick.text = strNick;
        CurrentScore = rankData.score;
        time = rankData.time;
        // A reused row starts on points, so the next TogglePoints call shows the time.
        showingTime = false;
        tfPoints.text = CurrentScore.ToString();
        avatar.sprite = avatarSprite;
        playerHighlight.SetActive(isPlayer);
        stopwatch.SetActive(false);
    }

    public void SetupAsLeft(int position, string displayName)
    {
        tfPosition.text = position.ToString();
        tfNick.text = displayName;
        // The points become a localized label, while CurrentScore, time and avatar keep whatever
        // an earlier Setup left.
        tfPoints.text = LocalizationManager.Instance.GetLocaleString("user_left");
        playerHighlight.SetActive(false);
        stopwatch.SetActive(false);
    }

    public void UpdateSprite(Sprite sprite)
    {
        avatar.sprite = sprite;
    }

    /// <summary>
    /// Marks the row as the n-th of a tie.
    /// </summary>
    public void SetStopwatch(int tiePosition)
    {
        // Zero hides the stopwatch; one and above show it.
        stopwatch.SetActive(tiePosition > 0);
    }

    public void Signal_OnStopwatchRelease()
    {
        // With no subscriber the tap does nothing; the row reports its score, not its position.
        if (OnStopWatchClick != null)
        {
            OnStopWatchClick(CurrentScore);
        }
    }

    public void TogglePoints()
    {
        showingTime = !showingTime;
        // Example: a score of 12 shows "12", one toggle shows the time text from
        // SecondsToTimeString, and a second toggle shows "12" again.
        tfPoints.text = showingTime ? UIUtils.SecondsToTimeString(time, "0") : CurrentScore.ToString();
    }

    public void PlayAnim()
    {
        anim.Play();
    }

    public void SetChatMessage(ChatManager.ChatIDs messageId)
    {
        chatPlayer.ReceivedChatMessage(messageId);
    }

    public void ClearChat()
    {
        chatPlayer.ClearChat();
    }
}
