/// <summary>
/// The second tutorial state: the player's first real match (the server fills it with bots). It
/// is done when that match is left, however it ended.
/// </summary>
public class MatchWithBotFirstGameplay
{
    public static void OnMatchFinished()
    {
        TutorialManager.Instance.CompleteState(typeof(MatchWithBotFirstGameplay));
    }
}
