/// <summary>
/// A window over the pages. Popups stack, the newest on top; back closes the top one unless it
/// overrides it. Show and hide animations finish at once.
/// </summary>
public abstract class UIPopup : UIObject
{
    public bool IsAnimating { get; protected set; }

    protected override void Awake()
    {
        base.Awake();
        BaseOffset = OffsetType.Popup;
    }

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

    public override void OnBackButton()
    {
        UIManager.Instance.Hide(this);
    }
}
