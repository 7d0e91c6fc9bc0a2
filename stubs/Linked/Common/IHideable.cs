// Stand-in for the studio's Common library: something that hides UI objects.
public interface IHideable
{
    T Hide<T>() where T : UIObject;

    void HideAll<T>() where T : UIObject;

    void Hide(UIObject obj);
}
