/*
 * Reward state. Entry closes in-game popups and flyers, shows the reward page, starts the off-game
 * music if it is not already playing and turns off the main camera. Exit clears the
 * started-playing flag, tells the moving-object manager the match ended and hides the reward page.
 */
using UnityEngine;

public class GameStateReward : GameState
{
	public override void OnEnter()
	{
		Debug.Log("GameStateReward::OnEnter");
		UIManager.Instance.HideAll<UIPausePopup>();
		UIManager.Instance.HideAll<UIOptionsInGamePopup>();
		UIManager.Instance.HideAll<UIQuitPopupInGame>();
		UIManager.Instance.Show<UIRewardPage>();
		UIManager.Instance.HideAll<UIFlyer>();
		if (!GameAudioManager.Instance.IsPlayingMusic("music_offgame"))
		{
			GameAudioManager.Instance.PlayOffgameMusic("music_offgame", 1.5f, GameConstants.Instance.GameConstantsSO.OffgameMusicVolume);
		}
		GameManager.Instance.Elements3DRef.OnPlayingEnter();
		Manager<CameraManager>.Instance.MainCamera.enabled = false;
	}

	public override void OnUpdate()
	{
	}

	public override void OnExit()
	{
		Debug.Log("GameStateReward::OnExit");
		GameManager.Instance.IsStartedPlaying = false;
		Manager<MovingOBJManager>.Instance.OnMatchEnded();
		UIManager.Instance.Hide<UIRewardPage>();
	}
}
