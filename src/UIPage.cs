using UnityEngine;

/// <summary>
/// A full screen. UIManager shows one page at a time; back goes to the main menu unless a page
/// overrides it.
/// </summary>
public abstract class UIPage : UIManagedObject
{
    public Animation Animation;

    protected override void Awake()
    {
        base.Awake();
        BaseOffset = OffsetType.Page;
    }

    protected virtual void Update()
    {
    }

    public override void OnBackButton()
    {
        UIManager.Instance.Show<UIMain>();
    }
}
