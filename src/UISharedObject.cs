/// <summary>
/// A piece of UI shown beside the pages and kept across them (header, footer, backgrounds, fader,
/// tutorial overlay). Show and hide animations finish at once, so skipAnimation changes nothing
/// here.
/// </summary>
public abstract class UISharedObject : UIObject
{
    protected bool skipAnimation;

    protected override void Awake()
    {
        base.Awake();
        BaseOffset = OffsetType.Shared;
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
