/*
 * Runs once at startup as a coroutine. It shows the connecting page, points the asset bundle
 * manager at the configured URL and waits for configuration data. It then loads the main scene,
 * waits for session state and user info, and queues each distinct customization pack for download.
 * It blocks until no mandatory download remains, showing progress on a loading screen. At the end
 * it raises static flags that other code can poll and destroys its own object. Each wait reads a
 * singleton that may not exist yet, so the steps only work in this order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using AssetBundles;
using System;

public class Preloader : MonoBehaviour
{
    private bool isLoadStarted = false;
    private bool isTutorial = false;
    public static bool PreloadEndOperation = false;

    private UILoadingScreen loadingScreen;

    private void Awake()
    {
        Screen.fullScreen = true;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
    }

    /// <summary>
    /// A manifest whose name starts with the platform name is redirected to the base URL cut just
    /// before the last occurrence of the platform. For example, base "root/Android/" with manifest
    /// "Android" and bundle "x" gives "root/Android/x". Any other manifest returns null.
    /// </summary>
    private static string AssetBundleManager2_overrideDownloadingURL(string manifest, string bundleName)
    {
        string platform = Utility.GetPlatformName();

        if (manifest.IndexOf(platform) == 0)
        {
            string assetBundlesDownloadingURL = AssetBundleManager.BaseDownloadingURL;
            assetBundlesDownloadingURL = assetBundlesDownloadingURL.Substring(0, assetBundlesDownloadingURL.LastIndexOf(platform));

            return assetBundlesDownloadingURL + manifest + "/" + bundleName;
        }
        return null;
    }

    public static bool StartingFromPreloader = false;

    private IEnumerator Start()
    {
        UIManager.Instance.Show<UIConnectingPage>();

        // subscribe to the 'manifest->bundle url' override delegate
        AssetBundleManager.overrideDownloadingURL += AssetBundleManager2_overrideDownloadingURL;

        // force the value..        
        AssetBundleManager.SetSourceAssetBundleURL(BuildConfigurationHandling.AssetBundlePathData.GetCurrentValue().TrimEnd('/') + "/" + BuildConfigurationHandling.AssetBundlePostfixData.GetCurrentValue().Trim('/') + "/");

        // wait till configs are ready!
        while (ConfigurationManager.Instance == null)
        {
            Debug.Log("waiting configuration manager...");
            yield return new WaitForEndOfFrame();
        }

        while (!ConfigurationManager.Instance.DataReady)
        {
            Debug.Log("waiting config data ready...");
            yield return new WaitForEndOfFrame();
        }

       
        // Set before the main scene loads, so code in that scene can see it.
        StartingFromPreloader = true;

        //------------- FACEBOOK --------------------
        GolfFacebook.Instance.InitFacebook();

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(StageManager.MAIN_SCENE_NAME);

        while (!asyncLoad.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        // One extra frame passes after the scene load before GameManager is read.
        yield return new WaitForEndOfFrame();

        // I will keep waiting until set ups are met
        while (!GameManager.Instance.SessionStateArrived)
        {
            yield return new WaitForEndOfFrame();
        }

        while (!GameManager.Instance.UserInfoArrived)
        {
            yield return new WaitForEndOfFrame();
        }

        List<string> customizationAssetBundlePackNames = new List<string>();

        foreach (CustomizationItemConfig item in ConfigurationManager.Instance.CustomizationConfigs.GetItems().Values)
        {
            // Empty or "none" packages need no download. The inner loop skips names already
            // listed, so foundPack is true only for a new name.
            if (!string.IsNullOrEmpty(item.Package) && !item.Package.Equals("none"))
            {
                bool foundPack = true;

                for (int i = 0; i < customizationAssetBundlePackNames.Count; i++)
                {
                    if (customizationAssetBundlePackNames[i].Equals(item.Package))
                    {
                        foundPack = false;
                        break;
                    }
                }

                if (foundPack)
                {
                    customizationAssetBundlePackNames.Add(item.Package);
                }
            }
        }

        if (customizationAssetBundlePackNames.Count > 0)
        {
            CustomizationDownloadsManager.Get().LoadRequest(customizationAssetBundlePackNames);
        }
        else
        {
            // send a warning, since no packs
            CustomizationDownloadsManager.Get().SetNoNewRequests();
        }
        

        if (TutorialManager.Instance != null)
        {
            isTutorial = TutorialManager.Instance.IsInState(typeof(FirstGameplayTutorial));
        }

        AssetBundleDownloadsManager.ResumeAssetBundles();

        yield return new WaitForEndOfFrame();


        bool everMandatory = false;
        float currentPerc;
        float weight = 1.0f;

        // During the first gameplay tutorial, progress is scaled by 0.2, so 50% mandatory progress
        // shows as 0.1; otherwise the weight stays 1 and TUTORIAL_WEIGHT is 0.
        if (isTutorial)
            weight = StageManager.TUTORIAL_WEIGHT = 0.2f;
        else
            StageManager.TUTORIAL_WEIGHT = 0.0f;

        while (!CheckAssetBundleMandatoryState(out currentPerc, CustomizationDownloadsManager.Get()))
        {
            everMandatory = true;

            StageManager.TUTORIAL_WEIGHT = weight;
            float perc = currentPerc * weight;

            // The loading screen is created lazily, only once some progress is above zero.
            if (perc > 0)
            {
                if (loadingScreen == null)
                {
                    loadingScreen = UIManager.Instance.Show<UILoadingScreen>();
                }

                loadingScreen.LoadingUpdate(currentPerc * weight);
            }
            yield return new WaitForEndOfFrame();
        }

        // send ending message
        if (everMandatory)
        {
            // only invoke if it has been 'seen'
            if (loadingScreen != null)
            {
                loadingScreen.LoadingUpdate(1.0f * weight);
            }
        }
        else
        {
            // When nothing mandatory was ever waited on, the tutorial weight is reset to 0.
            StageManager.TUTORIAL_WEIGHT = 0.0f;
        }

        if (!isTutorial)
        {
            // In the tutorial the loading screen is left up for later code.
            UIManager.Instance.Hide<UILoadingScreen>();
        }
        
        FirstGameplayTutorial.IsLocked = false;
        PreloadEndOperation = true;

        GameObject g = new GameObject();
        // Reparenting under a fresh object and destroying that parent takes this object down with
        // it at the end of the frame.
        gameObject.transform.parent = g.transform;
        Destroy(g);
    }

    // used to check for the state (MANDATORY) in the specified asset bundle manager passed in the list
    private bool CheckAssetBundleMandatoryState(out float perc, params AssetBundleDownloadsManager[] allManagersToWaitFor)
    {
        // default
        bool allFine = true;
        perc = 0.0f;
        float totalperc = 0.0f;

        int cnt = 0;

        // iterate managers
        for (int i = 0; i < allManagersToWaitFor.Length; i++)
        {
            // A manager blocks only while it is in mandatory activity and has not timed out; a
            // timed-out manager stops holding up startup.
            if (allManagersToWaitFor[i].GetState() == AssetBundleDownloadsManager.DownloadManagerState.MandatoryActivity && !allManagersToWaitFor[i].HasTimeouted())
            {
                allFine = false;
                cnt++;
                totalperc += allManagersToWaitFor[i].GetMandatoryPercentage();
            }
        }

        if (!allFine)
        {
            if (totalperc > 0)
            {
                // perc is the average over the blocking managers: two at 0.4 and 0.8 give 0.6. It
                // stays 0 when their total is 0.
                perc = totalperc / cnt;
            }
        }

        return allFine;
    }
}
