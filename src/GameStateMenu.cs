/*
 * Menu state. Entry closes in-game popups and flyers and makes sure the off-game music is playing.
 * It then starts a coroutine that turns off the player, input and gameplay camera. The coroutine
 * waits frame by frame until the session state, user info and preload have all arrived, then shows
 * the room page or the main page. Exit hides all pages, the header, the footer and matchmaking
 * views.
 */
using System.Collections;
using UnityEngine;

public class GameStateMenu : GameState
{
	public override void OnEnter()
	{
		if (UIManager.Instance.IsActiveInScene<UIPausePopup>())
		{
			UIManager.Instance.Hide<UIPausePopup>();
		}
		if (UIManager.Instance.IsActiveInScene<UIOptionsInGamePopup>())
		{
			UIManager.Instance.Hide<UIOptionsInGamePopup>();
		}
		if (UIManager.Instance.IsActiveInScene<UIQuitPopupInGame>())
		{
			UIManager.Instance.Hide<UIQuitPopupInGame>();
		}
		UIManager.Instance.HideAll<UIFlyer>();
		if (!GameAudioManager.Instance.IsPlayingMusic("music_offgame"))
		{
			// A track that is still fading out is stopped outright before the off-game music
			// starts.
			if (GameAudioManager.Instance.IsFadingOutMusic())
			{
				GameAudioManager.Instance.StopMusic();
			}
			GameAudioManager.Instance.PlayOffgameMusic("music_offgame", 1f, GameConstants.Instance.GameConstantsSO.OffgameMusicVolume);
		}
		// GameManager hosts the coroutine.
		GameManager.Instance.StartCoroutine(EnterAndLoadMenu());
	}

	private IEnumerator EnterAndLoadMenu()
	{
		GameManager.Instance.SetPlayerEnabled(false);
		Manager<InputsManager>.Instance.SetInputEnabled(false);
		Manager<CameraManager>.Instance.SetGameplayCameraEnabled(false);
		yield return new WaitForEndOfFrame();
		while (!GameManager.Instance.SessionStateArrived)
		{
			yield return new WaitForEndOfFrame();
		}
		while (!GameManager.Instance.UserInfoArrived)
		{
			yield return new WaitForEndOfFrame();
		}
		while (!Preloader.PreloadEndOperation)
		{
			yield return new WaitForEndOfFrame();
		}
		// During the first gameplay tutorial no menu UI is shown.
		bool isTutorial = TutorialManager.Instance.IsInState(typeof(FirstGameplayTutorial));
		if (!isTutorial)
		{
			UIManager.Instance.Hide<UIWaitConnectPopup>();
			UIManager.Instance.Hide<UIConnectingPage>();
			// A pending room wins over the main page. The main page is also skipped while a
			// matchmaking view is active.
			if (FriendsManager.Instance != null && FriendsManager.Instance.Challenges != null && FriendsManager.Instance.Challenges.HasRoom)
			{
				UIManager.Instance.Show<UIRoomPage>();
			}
			else if (!UIManager.Instance.IsActiveInScene<UIMatchmaking>())
			{
				UIManager.Instance.Show<UIMain>();
			}
		}
	}

	public override void OnUpdate()
	{
	}

	public override void OnExit()
	{
		UIManager.Instance.HideAll<UIPage>();
		UIManager.Instance.Hide<UIFooter>();
		UIManager.Instance.Hide<UIHeader>();
		UIManager.Instance.HideAll<UIMatchmaking>();
	}
}
