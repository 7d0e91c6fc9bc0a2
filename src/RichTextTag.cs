using UnityEngine;

/// <summary>
/// An opening and closing rich-text tag pair wrapped around log prefixes.
/// </summary>
public class RichTextTag
{
    private readonly string open;
    private readonly string close;

    private RichTextTag(string open, string close)
    {
        this.open = open;
        this.close = close;
    }

    public static RichTextTag Bold()
    {
        return new RichTextTag("<b>", "</b>");
    }

    public static RichTextTag Color(Color color)
    {
        return new RichTextTag("<color=#" + ToHex(color.r) + ToHex(color.g) + ToHex(color.b) + ToHex(color.a) + ">", "</color>");
    }

    /// <summary>
    /// The first tag is the outermost, e.g. ("a", Bold, Color) gives "<b><color=#..>a</color></b>".
    /// </summary>
    public static string AddRichTextTags(string text, params RichTextTag[] tags)
    {
        for (int i = tags.Length - 1; i >= 0; i--)
        {
            text = tags[i].open + text + tags[i].close;
        }
        return text;
    }

    private static string ToHex(float channel)
    {
        return ((int)Mathf.Clamp(channel * 255f, 0f, 255f)).ToString("X2");
    }
}
