/// <summary>
/// Timer texts for the box cards.
/// </summary>
public static class UIUtils
{
    /// <summary>
    /// "hh:mm:ss", each part padded with padding, e.g. 3725 s gives "01:02:05".
    /// </summary>
    public static string SecondsToTimeString(float seconds, string padding)
    {
        int total = seconds > 0f ? (int)seconds : 0;
        return Pad(total / 3600, padding) + ":" + Pad((total / 60) % 60, padding) + ":" + Pad(total % 60, padding);
    }

    /// <summary>
    /// Whole hours, rounded up, e.g. 10800 s gives "3h" and 5400 s gives "2h".
    /// </summary>
    public static string SecondsToTimeStringOnlyHours(double seconds)
    {
        return (int)System.Math.Ceiling(seconds / 3600.0) + "h";
    }

    private static string Pad(int value, string padding)
    {
        string text = value.ToString();
        return text.Length < 2 ? padding + text : text;
    }
}
