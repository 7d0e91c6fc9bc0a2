/*
 * Standard playing state. It pauses asset bundle downloads during play and resumes them after the
 * base exit.
 */
using UnityEngine;

public class GameStatePlayingStandard : GameStatePlaying
{
	public override void OnEnter()
	{
		Debug.Log("GameStatePlayingStandard::OnEnter");
		base.OnEnter();
		AssetBundleDownloadsManager.PauseAssetBundles();
		GameManager.Instance.Elements3DRef.OnPlayingEnter();
	}

	public override void OnUpdate()
	{
	}

	public override void OnExit()
	{
		base.OnExit();
		GameManager.Instance.IsStartedPlaying = false;
		AssetBundleDownloadsManager.ResumeAssetBundles();
	}
}
