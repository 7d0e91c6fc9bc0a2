/// <summary>
/// A debug panel drawn above everything else. Show and hide raise the show and hide events at
/// once, with no animation.
/// </summary>
public abstract class UIDebugObject : UIObject
{
    protected override void Awake()
    {
        base.Awake();
        BaseOffset = OffsetType.Debug;
    }

    public override T Show<T>()
    {
        gameObject.SetActive(true);
        InvokeShowStart();
        PlayShowSound();
        InvokeShowEnd();
        return this as T;
    }

    public override T Hide<T>()
    {
        InvokeHideStart();
        PlayHideSound();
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
