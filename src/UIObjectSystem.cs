/// <summary>
/// The UI objects of one base type. Pages are exclusive: showing one hides the others. Popups are
/// stacked: each one shown goes over the open ones. The last active object is the top one.
/// </summary>
public class UIObjectSystem<T> : UISystem<T> where T : UIObject
{
    private readonly bool exclusive;
    private readonly bool stacked;

    public UIObjectSystem(bool exclusive, bool stacked)
    {
        this.exclusive = exclusive;
        this.stacked = stacked;
    }

    public UIObject Top()
    {
        return activeObjects.Count > 0 ? activeObjects[activeObjects.Count - 1] : null;
    }

    public bool IsActive<K>() where K : UIObject
    {
        return activeObjects.Exists(obj => obj is K && obj.gameObject.activeInHierarchy);
    }

    public override K Show<K>()
    {
        K obj = Get<K>();
        Show(obj);
        return obj;
    }

    public override K Hide<K>()
    {
        K obj = Get<K>();
        Hide(obj);
        return obj;
    }

    public override void HideAll<K>()
    {
        foreach (UIObject obj in activeObjects.ToArray())
        {
            if (obj is K)
            {
                Hide(obj);
            }
        }
    }

    /// <summary>
    /// Showing an object that is already shown runs its show again and brings it to the top.
    /// </summary>
    public override void Show(UIObject obj)
    {
        if (exclusive)
        {
            foreach (UIObject other in activeObjects.ToArray())
            {
                if (other != obj)
                {
                    Hide(other);
                }
            }
        }
        activeObjects.Remove(obj);
        if (stacked)
        {
            obj.Offset = activeObjects.Count;
        }
        activeObjects.Add(obj);
        if (exclusive || stacked)
        {
            UIStateDetector.Instance.OnShown(obj);
        }
        obj.Show<UIObject>();
    }

    /// <summary>
    /// Objects that are not shown are left alone, so their hide callbacks never run twice.
    /// </summary>
    public override void Hide(UIObject obj)
    {
        if (activeObjects.Remove(obj))
        {
            obj.Hide<UIObject>();
        }
    }
}
