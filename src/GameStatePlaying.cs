/*
 * Base gameplay state. Entry subscribes to the stage manager's hole-assigned event and runs the
 * handler at once as a success. It then turns on input, the camera and the player. Each successful
 * assignment resets the camera, moves players to the hole's start and clears the sudden-death
 * flag.
 */
using UnityEngine;

public class GameStatePlaying : GameState
{
	public override void OnEnter()
	{
		Debug.Log("GameStatePlaying::OnEnter");
		GameManager.Instance.Elements3DRef.OnPlayingEnter();
		StageManager.Instance.CurrentHoleAssigned += OnStageManagerCurrentHoleAssigned;
		OnStageManagerCurrentHoleAssigned(true);
		Manager<InputsManager>.Instance.SetInputEnabled(true);
		Manager<CameraManager>.Instance.SetGameplayCameraEnabled(true);
		GameManager.Instance.SetPlayerEnabled(true);
	}

	public override void OnUpdate()
	{
	}

	public override void OnExit()
	{
		Debug.Log("GameStatePlaying::OnExit");
		EffectsManager.Instance.ClearEffects();
		GameManager.Instance.ThePlayer.gameObject.SetActive(false);
		// Unsubscribing here stops handlers piling up when the state is entered again.
		StageManager.Instance.CurrentHoleAssigned -= OnStageManagerCurrentHoleAssigned;
		UIManager.Instance.Hide<UIIngame>();
		MatchWithBotFirstGameplay.OnMatchFinished();
		FriendsManager.Instance.OnMatchFinished();
	}

	protected virtual void OnStageManagerCurrentHoleAssigned(bool success)
	{
		if (success)
		{
			Manager<CameraManager>.Instance.Initialize();
			GameManager.Instance.SetPlayerEnabled(true);
			GameManager.Instance.MovePlayersToStartPositionInCurrentHole();
			GameManager.Instance.SuddenDeathTimerEnded = false;
			Manager<InputsManager>.Instance.SetInputEnabled(true);
			GolfAnalytics.Instance.OnNextHoleAssigned();
		}
	}
}
