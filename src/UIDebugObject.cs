/// <summary>
/// A debug panel drawn above everything else. Show and hide raise the show and hide events at
/// once, with no animation.
/// </summary>
public abstract class UIDebugObject : UIManagedObject
{
    protected override void Awake()
    {
        base.Awake();
        BaseOffset = OffsetType.Debug;
    }
}
