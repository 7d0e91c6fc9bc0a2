/*
 * Loads and unloads a play session's stage. The Load overloads turn a hole id or environment id
 * into an environment scene name, falling back to "forest", queue the hole ids in order, and start
 * LoadDelayed. That coroutine waits for bundle downloads, loads the environment scene, adds each
 * hole scene, pre-renders, and raises CurrentHoleAssigned and AllHolesLoaded. LoadNextHole later
 * drops the front id behind a fade. Two counters pair each started load with one raise, so
 * cancelling sends false to listeners instead of leaving them waiting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System;
using UnityEngine.Rendering;
using Hole_GPU_Instancing;
using Common;
using AssetBundles;
using System.Linq;

/// <summary>
/// this class handles loading and unloading the stage
/// - load env
/// - load proper hole
/// - load proper monkeys
/// - load proper 000 holes
/// - load next hole proper on shot complete
/// - unload proper objects on env change
/// </summary>
public class StageManager : MonoBehaviour
{
    /// <summary>
    /// Base fraction of the loading bar; all load progress is mapped into the range from this value
    /// to 1.
    /// </summary>
    public static float TUTORIAL_WEIGHT;
    public static StageManager Instance;

    /// <summary>
    /// Raised with true when loading finishes, or with false when a pending load is cancelled.
    /// </summary>
    public event Action<bool> CurrentHoleAssigned;
    public event Action<bool> AllHolesLoaded;
    public Action OnFadeForLoadingNextHole;

    public string currentEnv { get; private set; }

    public static string MAIN_SCENE_NAME = "main";
    /// <summary>
    /// Number of pending raises for each event; a load adds one, a raise or cancel brings it back
    /// to zero.
    /// </summary>
    private int currentHoleAssignedCounter;
    private int allHolesLoadedCounter;

    private void Awake()
    {
        Instance = this;
    }

	public LayerMask BotAILayerMask;
	public LayerMask BotAILayerMaskHole;

    public GameObject FlagPrefab;
    public bool HoleLoaded;

    LightingSettings MenuLightingSettings;

    /// <summary>
    /// The linked list is consumed from the front as holes are played, while the plain list keeps
    /// the full loaded order for lookup by index.
    /// </summary>
    LinkedList<int> currentHolesIds = new LinkedList<int>();
    List<int> currentHolesIdsList = new List<int>();
    /// <summary>
    /// Filled by RegisterPrefab as hole scenes come up, keyed by config ID.
    /// </summary>
    Dictionary<int, Hole> holeInstancesById = new Dictionary<int, Hole>();

    //-----------------------

    // load new holes

    public int CurrentHolesCount
    {
        get { return currentHolesIdsList.Count; }
    }

    public Hole CurrentHole
    {
        // Null when no ids remain or when the front hole has not registered yet.
        get
        {
            if (currentHolesIds.First != null 
				&& holeInstancesById.ContainsKey(currentHolesIds.First.Value))
            {
                return holeInstancesById[currentHolesIds.First.Value];

            }

			return null;
        }
    }

	/// <summary>
	/// The argument is a position in the loaded order, not a hole config ID; e.g. with holes {7,
	/// 3}, CurrentHoleById(1) returns hole 3 if it has registered.
	/// </summary>
	public Hole CurrentHoleById(int id )
	{
		if (currentHolesIdsList.Count > id)
		{
			if (holeInstancesById.ContainsKey(currentHolesIdsList[id]))
			{
				return holeInstancesById[currentHolesIdsList[id]];

			}

			return null;
		}

		return null;
	}

    public int CurrentHoleId
    {
        // Requires at least one remaining id, since First is null once the list is empty.
        get { return currentHolesIds.First.Value; }
    }

    //this is from configuration manager
    public HoleConfig GetHoleConfig(int holeID)
    {
        return ConfigurationManager.Instance.HolesConfigs.GetHoleConfig(holeID);
    }

    public EnvironmentConfig GetEnvConfig(int envid)
    {
        return ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envid);
    }


    /// <summary>
    /// The environment comes from the first hole's config; holes must have at least one element.
    /// </summary>
    public void Load(params int[] holes)
    {
        if (ConfigurationManager.Instance.HolesConfigs.GetHoleConfig(holes[0]) != null)
        {
            int envId = ConfigurationManager.Instance.HolesConfigs.GetHoleConfig(holes[0]).EnvironemntId;  //this will depend on first hole

            Load(envId, holes);
        }
        else
        {
            Load("forest", holes);
        }
    }

    //this is from Env Configs
    public void Load(int envId, params int[] holes)
    {
        // An unknown environment id falls back to the "forest" scene with the same holes.
        if (ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId) != null)
        {
            string env = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(envId).SceneName;

            Load(env, holes);
        }
        else
        {
            Load("forest", holes);
        }
    }

    /// <summary>
    /// envs are not managed by monkeys client yet
    /// </summary>
    public void Load(string envSceneName, params int[] holes)
    {
        // Old hole state is cleared, and the new ids are queued before the coroutine starts. That
        // way CurrentHoleId and CurrentHolesCount are valid right after this call.
        ClearHoles();

		Debug.Log("StageManager::Load " + envSceneName);
        for (int i = 0; i < holes.Length; i++)
        {
            currentHolesIds.AddLast(holes[i]);
            currentHolesIdsList.Add(holes[i]);
        }
        loadDelayedCoroutine = StartCoroutine(LoadDelayed(envSceneName, holes));
    }

    /// <summary>
    /// Any running load is stopped and its listeners told false before the stage is torn down.
    /// </summary>
    public void OnSessionStateReceived()
    {
        KillLoadingCoroutine();

        Unload();
    }

    public void OnClientDisconnected()
    {
        KillLoadingCoroutine();

        Unload();
    }


    void KillLoadingCoroutine()
    {
        // After a normal finish the counters are already zero, so only the stop call happens.
        if (loadDelayedCoroutine != null)
        {
            if (currentHoleAssignedCounter>0)
            {
                if (CurrentHoleAssigned!=null)
                {
                    CurrentHoleAssigned(false);
                }
                currentHoleAssignedCounter = 0;
            }

            if (allHolesLoadedCounter > 0)
            {
                if (AllHolesLoaded != null)
                {
                    AllHolesLoaded(false);
                }
                allHolesLoadedCounter = 0;
            }

            StopCoroutine(loadDelayedCoroutine);
            loadDelayedCoroutine = null;
        }
    }

    Coroutine loadDelayedCoroutine;
    Coroutine loadNextHoleRoutine;
    /// <summary>
    /// Loading order matters: bundles must be downloaded and shared bundles loaded before the scene
    /// that needs them, and hole scenes are added only after the environment scene replaced the old
    /// one. The error logs flag a load starting while an earlier one still has pending events.
    /// </summary>
    IEnumerator LoadDelayed(string env, params int[] holes)
    {
        if (currentHoleAssignedCounter > 0)
        {
            Debug.LogError("StageManager.LoadDelayed - currentHoleAssignedCounter: " + currentHoleAssignedCounter);
        }

        if (allHolesLoadedCounter > 0)
        {
            Debug.LogError("StageManager.LoadDelayed - allHolesLoadedCounter: " + allHolesLoadedCounter);
        }

        currentHoleAssignedCounter++;
        allHolesLoadedCounter++;

        // Only during FirstGameplayTutorial are the bundle checks given the explicit hole list;
        // otherwise holesList stays null and is passed on as is.
        bool isTutorial = TutorialManager.Instance.IsInState(typeof(FirstGameplayTutorial));
        List<int> holesList = null;
        if (isTutorial)
        {
            holesList = holes.ToList();
        }
        var loadingScreen = UIManager.Instance.Get<UILoadingScreen>();

        // Lighting is captured before the environment scene replaces it, so that Unload can
        // restore it.
        MenuLightingSettings = GetLightingSettings();
        Debug.Log("<color=green>LOAD ---- " + env + " </color>");
        var environmentConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(env);

        float bundleProgressWeight = 0;
        bool hasExternalScene = environmentConfig != null && EnvAndHolesDownloadsManager.Get().HasBundles(environmentConfig.ID, holesList);
        bool hasExternalMonkey = environmentConfig != null && MonkeyDatabasesDownloadManager.Get().HasBundles(environmentConfig.ID, holesList);
        // Downloads take the first 80% of the bar and scene loading the remaining 20%; with no
        // external bundles, scene loading takes it all.
        if (hasExternalScene || hasExternalMonkey)
        {
            // this assumes that bundle loading has not started yet
            bundleProgressWeight = 0.8f;
        }

        //if tutorial need to add progress for tutorial
        float tutorialBase = TUTORIAL_WEIGHT;
        // E.g. with TUTORIAL_WEIGHT 0.2, bundle progress 0.5 maps to 0.5 * 0.8 * 0.8 + 0.2 = 0.52.
        float tutorialWeight = 1 - tutorialBase;

        //downloading - also need to handle the monkeys

        bool isExternal = false;
        if (environmentConfig != null)
        {
            // Monkey bundles are requested for every configured environment, and environment and
            // hole bundles only when its rule is not Local.
            MonkeyDatabasesDownloadManager.Get().StartDownloadAssetBundles(environmentConfig.ID);
            isExternal = (environmentConfig.DownloadRule != BundleDownloadRule.Local);
            if (isExternal)
            {
                EnvAndHolesDownloadsManager.Get().StartDownloadAssetBundles(environmentConfig.ID);
                if (!EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloaded(environmentConfig.ID, holesList))
                {
                    // show loading screen while downloading
                    if (!loadingScreen.gameObject.activeSelf)
                    {
                        loadingScreen = UIManager.Instance.Show<UILoadingScreen>();
                    }
                }
                // Polled once per frame until every needed bundle is downloaded, updating the bar
                // each time.
                while (!EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloaded(environmentConfig.ID, holesList))
                {
                    // loading also has to be part of loading screen in most cases
                    if (!hasExternalMonkey)
                    {
                        loadingScreen.LoadingUpdate(EnvAndHolesDownloadsManager.Get().GetAssetBundlesLoadProgress(environmentConfig.ID, holesList) * bundleProgressWeight * tutorialWeight + tutorialBase);
                    }
                    else
                    {
                        loadingScreen.LoadingUpdate(EnvAndHolesDownloadsManager.Get().GetAssetBundlesLoadProgressWithMonkeys(environmentConfig.ID, holesList) * bundleProgressWeight * tutorialWeight + tutorialBase);
                    }
                    yield return new WaitForEndOfFrame();
                }

                // Shared bundles are loaded one after another once downloads finish, before the
                // scene load below.
                yield return EnvAndHolesDownloadsManager.Get().LoadSharedAssetBundlesSequentially(environmentConfig.ID);

            }

            // Monkey bundles must also be fully loaded before the environment scene is opened.
            if (hasExternalMonkey)
            {
                //monkey assets bundles also has to be downloaded by now
                // loading also has to be part of loading screen in most cases
                while (!MonkeyDatabasesDownloadManager.Get().AreAssetBundlesLoaded(environmentConfig.ID, holesList))
                {
                    loadingScreen.LoadingUpdate(EnvAndHolesDownloadsManager.Get().GetAssetBundlesLoadProgressWithMonkeys(environmentConfig.ID, holesList) * bundleProgressWeight * tutorialWeight + tutorialBase);
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        // Recorded before the scene load so that Unload can match the environment scene and its
        // bundle config even if loading is cut short.
        currentEnv = env;

        //scene
        {
            // Single-mode load, so every scene loaded so far is replaced by the environment.
            AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(env);
            while (!asyncLoad.isDone)
            {
                yield return new WaitForEndOfFrame();
                // Scene progress fills the part left after bundles; e.g. with bundle weight 0.8,
                // no tutorial base and progress 0.5: (0.5 * 0.2 + 0.8) * 1 + 0 = 0.9.
                loadingScreen.LoadingUpdate((asyncLoad.progress * (1 - bundleProgressWeight) + bundleProgressWeight) * tutorialWeight + tutorialBase);
            }
        }

        loadingScreen.LoadingEnd();
        yield return new WaitForEndOfFrame();

        // load registrer holes and wait till they are done (hole configs are loaded from file)
        for (int i = 0; i < holes.Length; i++)
        {
			Debug.Log("<color=red>load hole schen  " + ConfigurationManager.Instance.HolesConfigs.GetHoleConfig(holes[i])?.HolePrefabName + " </color >");
            int holeId = holes[i];
            HoleConfig config = ConfigurationManager.Instance.HolesConfigs.GetHoleConfig(holeId);
            if (config != null)
            {
                // Hole scenes are named by HolePrefabName; ones already loaded are skipped, and
                // ids without a config load nothing.
                Scene s = SceneManager.GetSceneByName(config.HolePrefabName);
                if (!s.isLoaded)
				{
                    AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(config.HolePrefabName, LoadSceneMode.Additive);
                    while (!asyncLoad.isDone)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }
            }
        }

		Debug.Log("<color=red>load  " + currentHolesIds.Count + " </color >");
        // currentHolesIds was filled by Load before this coroutine started, so this compares the
        // queued id count with the requested count.
        while (currentHolesIds.Count < holes.Length)
        {
            yield return new WaitForEndOfFrame();
        }

        // we need to pre render our new shiny hole before we actually show it
        Vector3 preRenderPos = new Vector3(0, 200, 0);
        SpawnPoint spawnPoint = CurrentHole.GetSpawnPoint(GameManager.Instance.ThePlayer.StartPositionID);
        if (spawnPoint != null)
        {
            preRenderPos += spawnPoint.transform.position;
        }
        Manager<CameraManager>.Instance.PreRenderScene(preRenderPos);
        // Gives the pre-render time to run before listeners are told the hole is ready.
        yield return new WaitForSeconds(0.3f);

        // Each event is raised only if a raise is still pending, then its counter drops back, so a
        // cancel and a finish never both fire.
        if (currentHoleAssignedCounter > 0)
        {
            if (CurrentHoleAssigned != null)
            {
                CurrentHoleAssigned(true);
            }
            currentHoleAssignedCounter--;
        }

        if (allHolesLoadedCounter > 0)
        {
            if ( AllHolesLoaded!=null)
            {
                AllHolesLoaded(true);
            }
            allHolesLoadedCounter--;
        }

        HoleLoaded = true;
        
        GameAudioManager.Instance.FadeOutMusic(0.8f);
        // Waits slightly longer than the 0.8 s fade-out before starting the environment track.
        yield return new WaitForSeconds(.85f);
        // These two environments share the wind track; every other one plays "environment_" plus
        // its scene name.
        if (env == "rocky_mountains" || env == "snow")
        {
            GameAudioManager.Instance.FadeInMusic("environment_wind", 0.45f, 0.8f, 0, 0);
        }
        else
        {
            GameAudioManager.Instance.FadeInMusic("environment_" + env, 0.45f, 0.2f, 0, 0);
        }
        // NOTE: this is called on SceneLoadingScreen::UpdateEnvironmentSettings,
        //         but we need to play music and set environment here as well
        WorldAmbientRandomSoundsManager.Instance.SetCurrentEnvironment(env);

        EnvAndHolesDownloadsManager.Get().SetCustomErrorPointsCriteriaDefault();
    }

    /// <summary>
    /// Tells pending CurrentHoleAssigned listeners false before stopping the next-hole routine.
    /// </summary>
    public void StopLoadingNextHole()
    {
        if (loadNextHoleRoutine != null)
        {
            if (currentHoleAssignedCounter>0)
            {
                if (CurrentHoleAssigned != null)
                {
                    CurrentHoleAssigned(false);
                }

                currentHoleAssignedCounter = 0;
            }
            
            StopCoroutine(loadNextHoleRoutine);
        }
    }

    public void LoadNextHole()
    {
        // Starts the switch after a one-second delay.
        loadNextHoleRoutine = StartCoroutine(LoadNextHoleCoroutine(1.0f));
    }

    /// <summary>
    /// The screen fades to black, every player's last-completed flag is reset, listeners are told,
    /// and the front id is dropped. If the next hole is registered, CurrentHoleAssigned fires true
    /// and the screen fades back in. If none is left, the game ends and the stage is cleared.
    /// </summary>
    private IEnumerator LoadNextHoleCoroutine(float delay = 0f)
    {
        if (currentHoleAssignedCounter > 0)
        {
            Debug.LogError("StageManager.LoadNextHoleCoroutine - currentHoleAssignedCounter: " + currentHoleAssignedCounter);
        }
        currentHoleAssignedCounter++;

        yield return new WaitForSeconds(delay);
        UIManager.Instance.Fader.FadeIn(0.2f, Color.black);
        // The id is only dropped once the 0.2 s fade to black has finished, so the switch happens
        // on a black screen.
        yield return new WaitForSeconds(0.2f);
        GameManager.Instance.ThePlayer.ResetLastHoleCompleted();
        List<GolfPlayer> players = GameManager.Instance.GetPlayers();
        for (int i = 0; i < players.Count; ++i)
        {
            if (players[i] != null)
            {
                players[i].ResetLastHoleCompleted();
            }
        }

        if (OnFadeForLoadingNextHole != null)
        {
            OnFadeForLoadingNextHole();
        }
        currentHolesIds.RemoveFirst();
        if (CurrentHole != null)
        {
            if (currentHoleAssignedCounter > 0)
            {
                if (CurrentHoleAssigned != null)
                {
                    CurrentHoleAssigned(true);
                }
                currentHoleAssignedCounter--;
            }
            UIManager.Instance.Fader.FadeOut(0.2f, Color.black);
            yield return new WaitForSeconds(0.2f);
        }
        else
        {
            GameManager.Instance.EndGame();
            GameManager.Instance.ClearStage();
        }
    }

    //only if we have more than one env per game

    public void Unload()
    {
        ClearHoles();

        //unload external assetbundle
        if (!String.IsNullOrEmpty(currentEnv))
        {
            var config = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(currentEnv);
            if (config != null)
            {
                if (config.DownloadRule != BundleDownloadRule.Local)
                {
                    EnvAndHolesDownloadsManager.Get().UnloadSharedBundles(config.ID);
                }
            }
        }

        // NOTE: on device some environments except stuck in the scene
        //               because, I think, Unload method is called (probably somewhere else) before new scene
        //               is loaded. So new loaded scene is unloaded. We should check more thoroughly
        for (int i = 0; i < SceneManager.sceneCount; ++i)
        {
            Scene scene = SceneManager.GetSceneAt(i);
            // The environment scene is kept loaded and emptied by destroying its root objects;
            // every other scene is unloaded asynchronously.
            if (scene.name != currentEnv)
            {
                SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(i));
            }
            else
            {
                for (int j = 0; j < scene.GetRootGameObjects().Length; ++j)
                {
                    Destroy(scene.GetRootGameObjects()[j]);
                }
            }
        }
        // here we have to restore, lighting settings but do it after some period of time, so that level will unload properly
        if (MenuLightingSettings != null)
        {
            ApplyLightingSettings(MenuLightingSettings);
        }
    }

    /// <summary>
    /// Resets only hole bookkeeping; scenes, bundles and currentEnv are left alone.
    /// </summary>
    void ClearHoles()
    {
        HoleLoaded = false;
        currentHolesIdsList.Clear();
        holeInstancesById.Clear();
        currentHolesIds.Clear();
    }

    //holes have to register themselves upon game load
    public void RegisterPrefab(GameObject HoleGo)
    {
        Hole hole = HoleGo.GetComponent<Hole>(); //just to make sure there is a component

        HoleConfig holeConfig = ConfigurationManager.Instance.HolesConfigs.GetConfigForPrefabRegistering(HoleGo.name.ToLower());

        hole.Initialize(holeConfig);

        if (!holeInstancesById.ContainsKey(holeConfig.ID))
        {
            holeInstancesById.Add(holeConfig.ID, hole);
        }
    }

    /// <summary>
    /// Copies the current RenderSettings ambient, reflection, skybox and fog values into a snapshot
    /// for later restoring.
    /// </summary>
    LightingSettings GetLightingSettings()
    {
        //save menu settings here

        LightingSettings ls = new LightingSettings();
        ls.AmbMode = RenderSettings.ambientMode;

        //just to make sure, there have to be an ambient mode
        if (ls.AmbMode == UnityEngine.Rendering.AmbientMode.Skybox)
        {
            ls.AmbMode = UnityEngine.Rendering.AmbientMode.Custom;
        }
        ls.AmbIntencity = RenderSettings.ambientIntensity;
        ls.AmbProbe = RenderSettings.ambientProbe;

        ls.AmbColors[0] = RenderSettings.ambientGroundColor;
        ls.AmbColors[1] = RenderSettings.ambientEquatorColor;
        ls.AmbColors[2] = RenderSettings.ambientSkyColor;
        ls.AmbColors[3] = RenderSettings.ambientLight;

        ls.RefMode = RenderSettings.defaultReflectionMode;
        ls.CustomRef = RenderSettings.customReflection;
        ls.ReflectIntencity = RenderSettings.reflectionIntensity;

        ls.SkyBoxMat = RenderSettings.skybox;

        ls.Fog = RenderSettings.fog;

        return ls;
    }

    /// <summary>
    /// Writes every field captured by GetLightingSettings back into RenderSettings.
    /// </summary>
    void ApplyLightingSettings(LightingSettings ls)
    {
        RenderSettings.ambientMode = ls.AmbMode;
        RenderSettings.ambientIntensity = ls.AmbIntencity;
        RenderSettings.ambientProbe = ls.AmbProbe;

        RenderSettings.ambientGroundColor = ls.AmbColors[0];
        RenderSettings.ambientEquatorColor = ls.AmbColors[1];
        RenderSettings.ambientSkyColor = ls.AmbColors[2];
        RenderSettings.ambientLight = ls.AmbColors[3];

        RenderSettings.defaultReflectionMode = ls.RefMode;
        RenderSettings.customReflection = ls.CustomRef;
        RenderSettings.reflectionIntensity = ls.ReflectIntencity;

        RenderSettings.skybox = ls.SkyBoxMat;

        RenderSettings.fog = ls.Fog;
    }
}
