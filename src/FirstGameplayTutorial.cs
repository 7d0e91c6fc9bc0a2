using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The first tutorial state: a guided solo round on the tutorial holes right after the first
/// start, before any menu is shown. It ends back in the menu.
/// </summary>
public class FirstGameplayTutorial
{
    /// <summary>
    /// Held until the preloader has finished (downloads and loading screen).
    /// </summary>
    public static bool IsLocked { get; set; } = true;

    /// <summary>
    /// The holes of the round, from the general configuration ("tutorialHoles", e.g. "1,2").
    /// </summary>
    private static int[] GetHoles()
    {
        string holes = ConfigurationManager.Instance.GeneralConfigs.GetStringValue("tutorialHoles", "1");
        return System.Array.ConvertAll(holes.Split(','), int.Parse);
    }

    public static IEnumerator Play()
    {
        while (IsLocked || !GameManager.Instance.UserInfoArrived)
        {
            yield return null;
        }

        GameManager gameManager = GameManager.Instance;
        GolfPlayer player = gameManager.ThePlayer;
        int[] holes = GetHoles();

        // A solo round: the local player alone, in seat 0.
        gameManager.ClearPlayers();
        player.InitializeThePlayer(0, player.PlayerDisplayName);
        player.SetStartPosition(0);
        gameManager.InitializeRankManager();

        bool? loaded = null;
        System.Action<bool> onLoaded = success => loaded = success;
        StageManager.Instance.AllHolesLoaded += onLoaded;
        StageManager.Instance.Load(holes);
        while (loaded == null)
        {
            yield return null;
        }
        StageManager.Instance.AllHolesLoaded -= onLoaded;
        if (loaded == false)
        {
            yield break;
        }

        UIManager.Instance.Hide<UILoadingScreen>();
        UIManager.Instance.Hide<UIConnectingPage>();
        // Leaving the menu state hides every page, so the tutorial page comes after.
        gameManager.StartGameTutorial();
        UITutorialIngamePage page = UIManager.Instance.Show<UITutorialIngamePage>();
        page.DisplayHandAnim();
        System.Action onShot = () => page.HideHandAnim();
        System.Action onStopped = () => GolfAnalytics.Instance.OnTutorialFirstGamePlayShot(player.IsInHole);
        player.Shot += onShot;
        player.Stopped += onStopped;

        for (int i = 0; i < holes.Length; i++)
        {
            while (!player.IsInHole)
            {
                yield return null;
            }
            if (i < holes.Length - 1)
            {
                gameManager.GoToNextHole();
                player.UpdateHoleCounter();
                while (player.IsInHole)
                {
                    yield return null;
                }
            }
        }

        player.Shot -= onShot;
        player.Stopped -= onStopped;

        // The flyer of the last hole plays before the round closes.
        yield return new WaitForSeconds(2f);
        UIManager.Instance.Hide<UITutorialIngamePage>();
        gameManager.QuitGameForTutorial();
        // Completed after leaving the round, so the menu opens and the playing state's exit does
        // not count the round as the first bot match.
        TutorialManager.Instance.CompleteState(typeof(FirstGameplayTutorial));
    }
}
