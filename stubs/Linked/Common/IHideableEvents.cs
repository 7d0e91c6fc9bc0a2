// Stand-in for the studio's Common library: events raised around hiding a UI object.
using System;

public interface IHideableEvents
{
    event Action<UIObject> HideStart;
    event Action<UIObject> HideEnd;
}
