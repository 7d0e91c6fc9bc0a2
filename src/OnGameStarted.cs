/*
 * Forwards GAME_STARTED to GameManager. For friend matches whose environment and holes, as
 * recorded by OnGameStarting, are not yet downloaded, it checks once per frame until they are and
 * then forwards the same data.
 */
using UnityEngine;
using System.Collections;
using golf;

public class OnGameStarted : BaseCallbackHandler {		

	public OnGameStarted()
    {
        RegisterEvent(golf.req.type_enum.GAME_STARTED, Receive);
    }

    void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        Debug.Log("OnGameStarted --->  GameManager.Instance.IsFriendMatch = " + GameManager.Instance.IsFriendMatch);

        // Matches that are not friend matches start at once, even if their bundles are still
        // downloading.
        if (!EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloaded(OnGameStarting.LastLoadedEnv, OnGameStarting.LastLoadedEnvHoles) && GameManager.Instance.IsFriendMatch)
        {
            Debug.Log("postponing game started because i have not yet downloaded tiers");
            GameManager.Instance.StartCoroutine(StartGameDelayed(e.response.game_started_data));
        } else {
		    GameManager.Instance.StartGameReceived(e.response.game_started_data);
        }
	}

    IEnumerator StartGameDelayed(golf.game_started data)
    {
        while(!EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloaded(OnGameStarting.LastLoadedEnv, OnGameStarting.LastLoadedEnvHoles))
            yield return new WaitForEndOfFrame();
        
        // After the download check passes, one more frame is waited before the game is started.
        yield return new WaitForEndOfFrame();
        GameManager.Instance.StartGameReceived(data);
    }
}
