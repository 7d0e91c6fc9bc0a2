using System.Collections;

/// <summary>
/// The last tutorial state: the first timed box won. The hand points at the reward page's back
/// button, then at the box slot in the menu.
/// </summary>
public class TimedBoxTutorial
{
    public static void OnRewardBoxReceived()
    {
        if (!TutorialManager.Instance.IsInState(typeof(TimedBoxTutorial)) || GameManager.Instance.LastMatchResults.BoxEarned <= 0)
        {
            return;
        }

        UITutorial tutorial = UIManager.Instance.Show<UITutorial>();
        tutorial.DisplayHandAnimForReward();
        GameManager.Instance.StartCoroutine(PointAtBoxInMenu(tutorial));
    }

    private static IEnumerator PointAtBoxInMenu(UITutorial tutorial)
    {
        while (!UIManager.Instance.IsActiveInScene<UIMain>())
        {
            yield return null;
        }
        tutorial.DisplayHandAnimForTimedBox();
        TutorialManager.Instance.CompleteState(typeof(TimedBoxTutorial));

        // The hint stays until the player leaves the main page.
        while (UIManager.Instance.IsActiveInScene<UIMain>())
        {
            yield return null;
        }
        tutorial.HideHandAnim();
        UIManager.Instance.Hide<UITutorial>();
    }
}
