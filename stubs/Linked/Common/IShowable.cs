// Stand-in for the studio's Common library: something that shows UI objects.
public interface IShowable
{
    T Show<T>() where T : UIObject;

    void Show(UIObject obj);
}
