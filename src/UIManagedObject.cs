/// <summary>
/// Base of the page, popup, shared and debug objects: shown and hidden through UIManager, with the
/// show and hide events raised at once (animations finish at once).
/// </summary>
public abstract class UIManagedObject : UIObject
{
    public bool IsAnimating { get; protected set; }

    public override T Show<T>()
    {
        gameObject.SetActive(true);
        IsAnimating = true;
        InvokeShowStart();
        PlayShowSound();
        IsAnimating = false;
        InvokeShowEnd();
        return this as T;
    }

    public override T Hide<T>()
    {
        IsAnimating = true;
        InvokeHideStart();
        PlayHideSound();
        IsAnimating = false;
        InvokeHideEnd();
        gameObject.SetActive(false);
        return this as T;
    }

    public override void HideAll<T>()
    {
        UIManager.Instance.HideAll<T>();
    }

    public override void Hide(UIObject obj)
    {
        UIManager.Instance.Hide(obj);
    }

    public override void Show(UIObject obj)
    {
        UIManager.Instance.Show(obj);
    }
}
