/*
 * Drives the in-game HUD page: a ready/go countdown, a sudden-death timer with beeps, score and
 * rank panels, a club info panel and a first-run tap prompt. Showing the page subscribes to
 * hole-reached and next-hole events and picks panels by game state, and hiding it unsubscribes and
 * destroys the rank rows. StartCountdown starts the countdown; Update then measures it and swaps
 * Ready for Start, gated by GameManager.IsInCountDown. InitializeSuddenDeathTimer sets the
 * sudden-death length and StartSuddenDeath begins it; Update then counts it down while its panel
 * is active.
 */
using DALTETEC.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIIngame : UIPage
{
	[Header("Gameobjects")]
	public GameObject ContentGo;

	public GameObject PauseButtonGO;

	public GameObject SuddenDeathGo;

	public GameObject SuddenDeathTimerGo;

	public GameObject SuddenDeathTextGo;

	public GameObject TimerGO;

	public GameObject ReadyStartGo;

	public GameObject Ready;

	public GameObject StartGO;

	public GameObject ScoreGO;

	public GameObject TapPromptGO;

	public GameObject ScoreClassicGO;

	public GameObject ScoreRushGO;

	public GameObject RankGO;

	public UIIngameRank IngameRank;

	public UIPlayerScoreClassic playerScoreClassic;

	public UIPlayerScoreRush playerScoreRush;

	public Image timerBarImage;

	[Header("Texts")]
	public Text TimeText;

	public Text SuddenDeathTimerText;

	public Text SuddenDeathText;

	public Text ReadyText;

	public Text StartText;

	public Text StatsTextDebugLabel;

	[Header("Animations")]
	public UnityEngine.Animation ReadyAnim;

	public UnityEngine.Animation StartAnim;

	public AnimationData SuddenDeathAnim;

	public UIResizableObject suddenDeathObject;

	/// <summary>
	/// Length in seconds, set by InitializeSuddenDeathTimer and copied into suddenDeathTimer by
	/// StartSuddenDeath.
	/// </summary>
	private float suddenDeathDuration;

	private float countDownDuration;

	private float countDownTimer;

	private bool isEndedCountDownAnimation;

	private UIManager uiManager;

	/// <summary>
	/// Seconds left in sudden death; -1 after a reset, so the timer reads as expired until
	/// StartSuddenDeath sets it.
	/// </summary>
	private float suddenDeathTimer = -1f;

	public float ResizeRate = 1.5f;

	/// <summary>
	/// Position from 0 to 1 along SuddenDeathAnim's curve, advanced by frame time and wrapped back
	/// to 0 on reaching 1, so the pulse repeats each second.
	/// </summary>
	private float suddenDeathCursor;

	/// <summary>
	/// These three flags each mark one countdown beep as played, so each beep sounds once per
	/// sudden death; StartSuddenDeath clears them.
	/// </summary>
	private bool flag3;

	private bool flag2;

	private bool flag1;

	/// <summary>
	/// Set when the player reaches the hole; it mutes the last-seconds beeps and is cleared when
	/// the timer expires.
	/// </summary>
	private bool currentHoleReached;

	[SerializeField]
	private GameObject ClubInfo;

	[SerializeField]
	private Image ClubInfoIcon;

	[SerializeField]
	private Text ClubInfoNameText;

	[SerializeField]
	private Text ClubInfoUsingText;

	[SerializeField]
	private Image ClubInfoBg;

	[SerializeField]
	private Sprite ClubSandBgSprite;

	[SerializeField]
	private Sprite ClubIceBgSprite;

	[SerializeField]
	private Text TfLevelClubInfo;

	public static readonly string TAP_PROMPT_PP = "_tap_prompt_";

	protected override void Update()
	{
		StatsTextDebugLabel.text = string.Empty;
		base.Update();
		// While the countdown runs the rest of the frame is skipped, so sudden death cannot tick
		// during it.
		if (GameManager.Instance.IsInCountDown)
		{
			// Accumulates real frame time until it reaches countDownDuration.
			countDownTimer += Time.deltaTime;
			if (countDownTimer >= countDownDuration)
			{
				EndCountdown();
			}
			return;
		}
		// After EndCountdown, once the Start animation stops, the countdown overlay is torn down;
		// isEndedCountDownAnimation keeps this from repeating.
		if (!StartAnim.IsPlaying(StartAnim.clip.name) && !isEndedCountDownAnimation)
		{
			EndCountdownAnim();
		}
		if (!SuddenDeathGo.activeInHierarchy)
		{
			return;
		}
		// Above 1 second the timer keeps counting; at 1 or less, including the -1 reset value, the
		// else branch ends sudden death.
		if (suddenDeathTimer > 1f)
		{
			suddenDeathTimer -= Time.deltaTime;
			// At 11 seconds or more a description shows instead of digits; e.g. a 15-second timer
			// shows text for about 4 seconds, then digits from 10 down to 1.
			if (suddenDeathTimer >= 11f)
			{
				SuddenDeathTimerGo.SetActive(value: false);
				SuddenDeathTextGo.SetActive(value: true);
				if (GameManager.Instance.ThePlayer.IsInHole)
				{
					// The description is filled only while ThePlayer.IsInHole is true; otherwise
					// the text is left empty.
					SuddenDeathText.text = LocalizationManager.Instance.GetLocaleString("sudden_death_desc");
				}
				else
				{
					SuddenDeathText.text = string.Empty;
				}
			}
			else
			{
				if (SuddenDeathTextGo.activeSelf)
				{
					SuddenDeathTextGo.SetActive(value: false);
				}
				if (!SuddenDeathTimerGo.activeSelf)
				{
					SuddenDeathTimerGo.SetActive(value: true);
				}
				SuddenDeathTimerText.text = Mathf.FloorToInt(suddenDeathTimer).ToString("#");
				// Maps 11 seconds to a 0.9 fill and 5.5 seconds to 0.4, falling with the remaining
				// time.
				timerBarImage.fillAmount = suddenDeathTimer / 11f - 0.1f;
				suddenDeathCursor = Mathf.Clamp01(suddenDeathCursor += Time.deltaTime);
				if (suddenDeathCursor >= 1f)
				{
					suddenDeathCursor = 0f;
				}
				float time = SuddenDeathAnim.Curve.Evaluate(suddenDeathCursor);
				suddenDeathObject.Animate(time, ResizeRate);
			}
			if (!currentHoleReached)
			{
				// Beeps once each below 4, 3 and 2 seconds, skipped if the player has already
				// reached the hole.
				if (suddenDeathTimer < 4f && !flag3)
				{
					GameAudioManager.Instance.PlaySound("time_counter", 0.6f);
					flag3 = true;
				}
				if (suddenDeathTimer < 3f && !flag2)
				{
					GameAudioManager.Instance.PlaySound("time_counter", 0.6f);
					flag2 = true;
				}
				if (suddenDeathTimer < 2f && !flag1)
				{
					GameAudioManager.Instance.PlaySound("time_counter", 0.6f);
					flag1 = true;
				}
			}
		}
		else
		{
			// Expiry plays the end sound, requests the sudden-death flyer in standard play,
			// disables input and flags GameManager. The reset then hides the panel, so this branch
			// runs once.
			currentHoleReached = false;
			GameAudioManager.Instance.PlaySound("times_over", 0.6f);
			if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard)
			{
				Manager<UIFlyersRequestsManager>.Instance.RequestInGameFlyerShow<UIFlyerSuddenDeath>();
			}
			Manager<InputsManager>.Instance.SetInputEnabled(enable: false);
			GameManager.Instance.SuddenDeathTimerEnded = true;
			ResetSuddenDeathTimer();
		}
	}

	protected override void InvokeHideStart()
	{
		base.InvokeHideStart();
		ReadyStartGo.SetActive(value: false);
		Ready.SetActive(value: false);
		StartGO.SetActive(value: false);
		RankGO.SetActive(value: false);
		ScoreGO.SetActive(value: false);
		// Rank rows are destroyed and the dictionary cleared, so the next show starts from an
		// empty leaderboard.
		foreach (KeyValuePair<uint, UIIngameRankItem> rankItem in IngameRank.RankItems)
		{
			Object.Destroy(rankItem.Value.gameObject);
		}
		IngameRank.RankItems.Clear();
		// Unsubscribed here to balance the subscriptions made on show.
		GameManager.Instance.ThePlayer.BeginHoleReached -= OnPlayerHoleReached;
		StageManager.Instance.OnFadeForLoadingNextHole -= OnPlayerNextHole;
	}

	private void OnPlayerHoleReached()
	{
		currentHoleReached = true;
		// In standard play the leaderboard button handler is invoked here only while the board is
		// closed, as the player reaches the hole.
		if (!IngameRank.IsLeaderboardOpen && GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard)
		{
			IngameRank.Signal_OnLeaderBoardButtonClick();
		}
	}

	private void OnPlayerNextHole()
	{
		// Mirrors OnPlayerHoleReached: in standard play, an open leaderboard gets the same button
		// handler when the loading fade for the next hole starts.
		if (IngameRank.IsLeaderboardOpen && GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard)
		{
			IngameRank.Signal_OnLeaderBoardButtonClick();
		}
	}

	protected override void InvokeShowStart()
	{
		base.InvokeShowStart();
		GameManager.Instance.ThePlayer.BeginHoleReached += OnPlayerHoleReached;
		// So is this one.
		StageManager.Instance.OnFadeForLoadingNextHole += OnPlayerNextHole;
		if (uiManager == null)
		{
			uiManager = UIManager.Instance;
		}
		if (uiManager.IsActiveInScene<UIHeader>())
		{
			uiManager.Hide<UIHeader>();
		}
		uiManager.Hide<UISharedBackground>();
		uiManager.HideAll<UIPopup>();
		SuddenDeathGo.SetActive(value: false);
		ScoreGO.SetActive(value: true);
		// Rush shows only the rush score. Standard shows the classic score, the rank and possibly
		// the tap prompt. Any other state shows neither score panel and leaves the tap prompt as
		// it was.
		ScoreRushGO.SetActive(GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush);
		if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard)
		{
			ScoreClassicGO.SetActive(value: true);
			RankGO.SetActive(value: true);
			TapPromptGO.SetActive(ShouldShowTapPrompt());
		}
		else
		{
			ScoreClassicGO.SetActive(value: false);
			RankGO.SetActive(value: false);
		}
		playerScoreClassic.Clear();
		playerScoreRush.Clear();
		IngameRank.InitializeLeaderboard();
	}

	protected override void InvokeShowEnd()
	{
		Debug.Log("<color=yellow>SHOW END GAME HUD</color>");
		base.InvokeShowEnd();
		// Sudden death is hidden again after the base show end has run.
		SuddenDeathGo.SetActive(value: false);
	}

	public override void OnBackButton()
	{
		// An open leaderboard gets its button handler before the pause popup appears;
		// Signal_OnBtExitRelease does the same.
		if (IngameRank.IsLeaderboardOpen)
		{
			IngameRank.Signal_OnLeaderBoardButtonClick();
		}
		UIManager.Instance.Show<UIPausePopup>();
	}

	public void Signal_OnBtExitRelease()
	{
		if (IngameRank.IsLeaderboardOpen)
		{
			IngameRank.Signal_OnLeaderBoardButtonClick();
		}
		UIManager.Instance.Show<UIPausePopup>();
	}

	internal void InitializeSuddenDeathTimer(int sudden_death_time)
	{
		suddenDeathDuration = sudden_death_time;
	}

	internal void ResetSuddenDeathTimer()
	{
		SuddenDeathGo.SetActive(value: false);
		suddenDeathTimer = -1f;
	}

	internal void StartSuddenDeath()
	{
		// Beep flags are cleared in every mode. In Rush nothing else happens, so the timer keeps
		// its current value and the panel stays hidden.
		flag1 = (flag2 = (flag3 = false));
		if (GameManager.Instance.CurrentGameState != GameState.GameStateTypes.PlayingRush)
		{
			SuddenDeathGo.SetActive(value: true);
			suddenDeathTimer = suddenDeathDuration;
			// The leading "00:" is stripped from the formatted time, then added back when the
			// timer is 1 second or less.
			string text = StringUtils.MillisecondsToTime(suddenDeathTimer, true).Replace("00:", string.Empty);
			SuddenDeathTimerText.text = ((suddenDeathTimer > 1f) ? text : ("00:" + text));
			suddenDeathCursor = 0f;
			suddenDeathObject.ResetToOriginalScale();
		}
	}

	public static string SecondsToTimeString(float time)
	{
		// Negative input counts as 0.
		time = Mathf.Max(time, 0f);
		// E.g. 3725 gives 5 seconds and 62 minutes, then 1 hour and 2 minutes after the modulo.
		int num = Mathf.FloorToInt(time) % 60;
		int num2 = Mathf.FloorToInt(time / 60f);
		int num3 = Mathf.FloorToInt((float)num2 / 60f);
		num2 %= 60;
		string text = string.Empty;
		string text2 = string.Empty;
		// With hours, the text holds hours and any non-zero minutes but never seconds; 3725 puts 1
		// into the hour text and "02" into the minute text. Without hours, minutes appear only
		// when non-zero and seconds always, zero-padded: 65 gives "01" and "05".
		if (num3 > 0)
		{
			text2 = LocalizationManager.Instance.GetLocaleString("time_hour_text");
			text2 = text2.Replace("$", num3.ToString());
			text = text + text2 + " ";
			if (num2 > 0)
			{
				text2 = LocalizationManager.Instance.GetLocaleString("time_minute_text");
				text2 = text2.Replace("$", (num2 <= 9) ? ("0" + num2) : num2.ToString());
				text = text + text2 + " ";
			}
		}
		else
		{
			if (num2 > 0)
			{
				text2 = LocalizationManager.Instance.GetLocaleString("time_minute_single_text");
				text2 = text2.Replace("$", (num2 <= 9) ? ("0" + num2) : num2.ToString());
				text = text + text2 + " ";
			}
			text2 = LocalizationManager.Instance.GetLocaleString("time_second_text");
			text2 = text2.Replace("$", (num <= 9) ? ("0" + num) : num.ToString());
			text += text2;
		}
		return text;
	}

	public void StartCountdown(float duration)
	{
		// Duration is taken in milliseconds plus 0.3 seconds; e.g. 3000 gives 3.3 seconds before
		// EndCountdown.
		countDownDuration = duration * 0.001f + 0.3f;
		countDownTimer = 0f;
		GameManager.Instance.IsInCountDown = true;
		isEndedCountDownAnimation = false;
		ContentGo.SetActive(value: false);
		ReadyStartGo.SetActive(value: true);
		StartGO.SetActive(value: false);
		GameAudioManager.Instance.PlaySound("ready", 0.6f);
		Ready.gameObject.SetActive(value: true);
		ReadyText.text = LocalizationManager.Instance.GetLocaleString("count_down_ready").ToUpper();
		GameUtils.Reset(ReadyAnim);
		ReadyAnim.Play();
	}

	public void EndCountdown()
	{
		// Shows Go and restores the HUD content; clearing IsInCountDown lets Update wait for the
		// Start animation to stop and then call EndCountdownAnim.
		GameAudioManager.Instance.PlaySound("go", 0.6f);
		ContentGo.SetActive(value: true);
		Ready.gameObject.SetActive(value: false);
		StartGO.SetActive(value: true);
		StartText.text = LocalizationManager.Instance.GetLocaleString("count_down_start").ToUpper();
		GameUtils.Reset(StartAnim);
		StartAnim.Play();
		GameManager.Instance.IsInCountDown = false;
	}

	public void EndCountdownAnim()
	{
		isEndedCountDownAnimation = true;
		// Ready is reactivated under the now hidden ReadyStartGo, and both animations are reset
		// for the next countdown.
		Ready.gameObject.SetActive(value: true);
		StartGO.SetActive(value: false);
		ReadyStartGo.SetActive(value: false);
		GameUtils.Reset(ReadyAnim);
		GameUtils.Reset(StartAnim);
	}

	public void SetupClubInfo(TerrainType terrain)
	{
		// None hides the panel; Sand uses the sand background and every other terrain uses the ice
		// one.
		if (terrain == TerrainType.None)
		{
			ClubInfo.SetActive(value: false);
			return;
		}
		ClubInfo.SetActive(value: true);
		ClubInfoUsingText.text = LocalizationManager.Instance.GetLocaleString("item_equipped");
		Club equippedClubForTerrainType = Manager<ClubsManager>.Instance.GetEquippedClubForTerrainType(terrain);
		// The club name key is the club config Tag with "_name" appended.
		string localeString = LocalizationManager.Instance.GetLocaleString(equippedClubForTerrainType.Config.Tag + "_name");
		ClubInfoNameText.text = localeString;
		ClubInfoIcon.sprite = equippedClubForTerrainType.GetClubIconForUi();
		ClubInfoBg.sprite = ((terrain != TerrainType.Sand) ? ClubIceBgSprite : ClubSandBgSprite);
		TfLevelClubInfo.text = LocalizationManager.Instance.GetLocaleString("level_label") + " " + equippedClubForTerrainType.Level;
	}

	public void OnPlayerQuit(GolfPlayer playerId)
	{
		IngameRank.OnPlayerQuit(playerId);
	}

	public void DisableTapPrompt()
	{
		if (TapPromptGO.activeSelf)
		{
			TapPromptGO.SetActive(value: false);
		}
	}

	private bool ShouldShowTapPrompt()
	{
		// Any stored value under the player id plus TAP_PROMPT_PP hides the prompt; with no key,
		// GetInt returns -1 and the prompt shows.
		return PlayerPrefs.GetInt(PlayerData.Instance.CoreDetails.Id + TAP_PROMPT_PP, -1) == -1;
	}
}
