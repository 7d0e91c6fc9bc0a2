using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks the player's tutorial: the states in order (first gameplay, first match with a bot,
/// first timed box), the current one (the session's index) and the completed ones. Progress is
/// reported to the server, which sends it back in the next session states.
/// </summary>
public class TutorialManager
{
    private static readonly Type[] States = { typeof(FirstGameplayTutorial), typeof(MatchWithBotFirstGameplay), typeof(TimedBoxTutorial) };

    private static TutorialManager instance;

    public static TutorialManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TutorialManager();
            }
            return instance;
        }
    }

    private int index = States.Length;
    private List<int> completedStates = new List<int>();
    private Coroutine firstGameplay;

    /// <summary>
    /// From the session state: a new account starts at index 0. The first gameplay starts by
    /// itself once the preload is done.
    /// </summary>
    public void SessionStart(int index, List<int> completed_states)
    {
        this.index = index;
        completedStates = new List<int>(completed_states);

        // A new session (a reconnection) restarts the round from the beginning.
        if (firstGameplay != null)
        {
            GameManager.Instance.StopCoroutine(firstGameplay);
            firstGameplay = null;
        }
        if (IsInState(typeof(FirstGameplayTutorial)))
        {
            firstGameplay = GameManager.Instance.StartCoroutine(FirstGameplayTutorial.Play());
        }
    }

    /// <summary>
    /// The current tutorial state, or null once the tutorial is over.
    /// </summary>
    public Type GetTutorialStateType()
    {
        if (index < 0 || index >= States.Length || completedStates.Contains(index))
        {
            return null;
        }
        return States[index];
    }

    public bool IsInState(Type state)
    {
        return GetTutorialStateType() == state;
    }

    public bool GetStateDone(Type state)
    {
        return completedStates.Contains(Array.IndexOf(States, state));
    }

    /// <summary>
    /// Ends the current state and moves to the next one; the server is told, analytics get the
    /// state's result and the end of the last state counts as the tutorial completed.
    /// </summary>
    public void CompleteState(Type state)
    {
        if (!IsInState(state))
        {
            return;
        }

        GolfAnalytics.Instance.OnTutorialStateDone();
        completedStates.Add(index);
        index++;
        OnTutorialShown.Send(index, completedStates);

        if (index >= States.Length && GolfAdjust.Instance != null)
        {
            GolfAdjust.Instance.OnTutorialCompleted();
        }
    }
}
