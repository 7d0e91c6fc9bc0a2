using UnityEngine;

/// <summary>
/// A full screen. UIManager shows one page at a time; back goes to the main menu unless a page
/// overrides it. Show and hide animations finish at once.
/// </summary>
public abstract class UIPage : UIObject
{
    public Animation Animation;

    public bool IsAnimating { get; protected set; }

    protected override void Awake()
    {
        base.Awake();
        BaseOffset = OffsetType.Page;
    }

    protected virtual void Update()
    {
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
        UIManager.Instance.Show<UIMain>();
    }
}
