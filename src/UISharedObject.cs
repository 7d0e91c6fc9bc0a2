/// <summary>
/// A piece of UI shown beside the pages and kept across them (header, footer, backgrounds, fader,
/// tutorial overlay). Show and hide animations finish at once, so skipAnimation changes nothing
/// here.
/// </summary>
public abstract class UISharedObject : UIManagedObject
{
    protected bool skipAnimation;

    protected override void Awake()
    {
        base.Awake();
        BaseOffset = OffsetType.Shared;
    }
}
