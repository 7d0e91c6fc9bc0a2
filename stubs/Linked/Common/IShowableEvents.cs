// Stand-in for the studio's Common library: events raised around showing a UI object.
using System;

public interface IShowableEvents
{
    event Action<UIObject> ShowStart;
    event Action<UIObject> ShowEnd;
}
