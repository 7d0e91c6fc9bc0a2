/// <summary>
/// A window over the pages. Popups stack, the newest on top; back closes the top one unless it
/// overrides it.
/// </summary>
public abstract class UIPopup : UIManagedObject
{
    protected override void Awake()
    {
        base.Awake();
        BaseOffset = OffsetType.Popup;
    }

    public override void OnBackButton()
    {
        UIManager.Instance.Hide(this);
    }
}
