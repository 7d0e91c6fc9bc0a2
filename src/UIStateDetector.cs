/// <summary>
/// Names of the page or popup on screen and of the one before it, for analytics.
/// </summary>
public class UIStateDetector
{
    public static UIStateDetector Instance { get; } = new UIStateDetector();

    public string CurrentPage { get; private set; } = string.Empty;

    public string PreviousPage { get; private set; } = string.Empty;

    public void OnShown(UIObject obj)
    {
        if (obj.name != CurrentPage)
        {
            PreviousPage = CurrentPage;
            CurrentPage = obj.name;
        }
    }
}
