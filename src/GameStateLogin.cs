/*
 * Login state whose enter and exit hooks do nothing.
 */
using UnityEngine;

public class GameStateLogin : GameState
{
	public override void OnEnter()
	{
	}

	public override void OnExit()
	{
	}
}
