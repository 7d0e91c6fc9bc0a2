/*
 * Rush playing state. It runs the base entry and exit, pausing asset bundle downloads during play
 * and resuming them on exit.
 */
using UnityEngine;

public class GameStatePlayingRush : GameStatePlaying
{
	public override void OnEnter()
	{
		Debug.Log("§§§ GameStatePlayingRush::OnEnter §§§");
		base.OnEnter();
		AssetBundleDownloadsManager.PauseAssetBundles();
		GameManager.Instance.Elements3DRef.OnPlayingEnter();
	}

	public override void OnUpdate()
	{
	}

	public override void OnExit()
	{
		Debug.Log("GameStatePlaying::OnExit");
		base.OnExit();
		GameManager.Instance.IsStartedPlaying = false;
		AssetBundleDownloadsManager.ResumeAssetBundles();
	}
}
