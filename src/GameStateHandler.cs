/*
 * Keeps one active game state and forwards Unity's per-frame Update to it. Initialize must run
 * before ChangeState. It scans every loaded assembly for types assignable to GameState and removes
 * the text "GameState" from each type name. It parses the rest as a GameStateTypes value and
 * stores one instance under that key. ChangeState calls OnExit on the old state, swaps in the new
 * instance and calls OnEnter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class GameStateHandler : MonoBehaviour
{
	private Dictionary<GameState.GameStateTypes, GameState> gameStatesByType;
	private GameState currentGameState;
	private GameState.GameStateTypes currentGameStateType;

	public GameState.GameStateTypes CurrentGameStateType
	{
		get
		{
			return currentGameStateType;
		}
	}

	public void Initialize()
	{
		gameStatesByType = new Dictionary<GameState.GameStateTypes, GameState>();
		Type[] array = (from domainAssembly in AppDomain.CurrentDomain.GetAssemblies()
		from assemblyType in domainAssembly.GetTypes()
		where typeof(GameState).IsAssignableFrom(assemblyType)
		select assemblyType).ToArray();
		for (int num = 0; num < array.Length; num = checked(num + 1))
		{
			try
			{
				string text = array[num].Name;
				text = text.Replace("GameState", string.Empty);
				// The base GameState type reduces to an empty name and is skipped.
				if (!string.IsNullOrEmpty(text))
				{
					// For example, GameStateMenu becomes "Menu". A name with no matching enum
					// member throws and is logged below.
					GameState.GameStateTypes key = (GameState.GameStateTypes)Enum.Parse(typeof(GameState.GameStateTypes), text);
					// The type is looked up by its short name in the executing assembly only. A
					// second type mapping to the same key throws on Add.
					gameStatesByType.Add(key, (GameState)Assembly.GetExecutingAssembly().CreateInstance(array[num].Name));
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Could not add GameStateHandler check your class names! " + ex);
			}
		}
	}

	public void ChangeState(GameState.GameStateTypes nextStateType)
	{
		// The indexer throws for a type never registered. Asking for the current state again does
		// nothing.
		if (currentGameState != null && currentGameState == gameStatesByType[nextStateType])
		{
			Debug.LogWarning("ChangeState -> state is already " + nextStateType);
			return;
		}
		Debug.LogWarning("ChangeState -> " + nextStateType);
		if (currentGameState != null)
		{
			currentGameState.OnExit();
		}
		currentGameStateType = nextStateType;
		currentGameState = gameStatesByType[nextStateType];
		currentGameState.OnEnter();
	}

	private void Update()
	{
		if (currentGameState != null)
		{
			currentGameState.OnUpdate();
		}
	}
}
