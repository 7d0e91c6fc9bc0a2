using System.Globalization;

/// <summary>
/// Number and time formatting for labels; the FormatGroupSeparator overloads also serve as
/// extension methods on int and ulong.
/// </summary>
public static class StringUtils
{
    // Thousands are grouped with a comma, e.g. 1234567 gives "1,234,567".
    private static readonly NumberFormatInfo groupFormat = NumberFormatInfo.InvariantInfo;

    public static string FormatGroupSeparator(this int value)
    {
        return value.ToString("#,0", groupFormat);
    }

    public static string FormatGroupSeparator(this ulong value)
    {
        return value.ToString("#,0", groupFormat);
    }

    /// <summary>
    /// Short form with an M or K suffix, e.g. 12345678 with "F3" gives "12.346M".
    /// </summary>
    public static string FormatGroupSeparatorMK(ulong value, string format)
    {
        if (value >= 1000000)
        {
            return (value / 1000000.0).ToString(format, groupFormat) + "M";
        }
        if (value >= 1000)
        {
            return (value / 1000.0).ToString(format, groupFormat) + "K";
        }
        return FormatGroupSeparator(value);
    }

    /// <summary>
    /// "hh:mm:ss"; the value is in seconds when inSeconds is true, else in milliseconds.
    /// </summary>
    public static string MillisecondsToTime(float value, bool inSeconds)
    {
        int totalSeconds = (int)(inSeconds ? value : value / 1000f);
        if (totalSeconds < 0)
        {
            totalSeconds = 0;
        }
        return string.Format("{0:00}:{1:00}:{2:00}", totalSeconds / 3600, (totalSeconds / 60) % 60, totalSeconds % 60);
    }
}
