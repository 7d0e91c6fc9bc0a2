// Stand-in for DALTETEC.Core.Log.CustomLogger (studio library); global, as its users import no namespace for it.
using UnityEngine;

public class CustomLogger
{
    public enum MessageType
    {
        Normal,
        Error
    }

    private readonly string prefix;
    private readonly Color color;

    public CustomLogger(string prefix, Color color)
    {
        this.prefix = prefix;
        this.color = color;
    }
}
