/*
 * Base class with empty virtual enter, update and exit hooks, plus the state identifiers
 * GameManager switches between.
 */
using UnityEngine;

public class GameState 
{
    public delegate void GameStateFun();

	public GameState()
    {
    }

    public enum GameStateTypes
    {
        Menu,
        Playing,
        PlayingRush,
        PlayingStandard,
        Reward,
        PlayingTutorial,
        Login
    }

    public virtual void OnEnter()
    {

    }

    public virtual void OnUpdate()
    {

    }

    public virtual void OnExit()
    {

    }
}
