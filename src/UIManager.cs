using System.Collections.Generic;
using System.Linq;
using Common;
using UnityEngine;

/// <summary>
/// Entry point of the UI: shows, hides and hands out every UI object through the system of its
/// base type (pages, popups, shared objects, debug objects). Each UI class has one instance, made
/// from its prefab on first use and parented to CanvasForeground.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager Instance { get; private set; }

    // While false the back key is ignored (fades and scene changes).
    public static bool InputsEnabled = true;

    public Transform CanvasForeground;

    public Sprite DefaultSprite;

    public UIPopupPriorityManager UIPopupPriorityManager { get; } = new UIPopupPriorityManager();

    private UIObjectSystem<UIPage> pages;
    private UIObjectSystem<UIPopup> popups;
    private UIObjectSystem<UISharedObject> sharedObjects;
    private UIObjectSystem<UIDebugObject> debugObjects;
    private ISystem[] systems;
    private UIFader fader;

    /// <summary>
    /// The full-screen fader, shown on first use so its fades can run.
    /// </summary>
    public UIFader Fader
    {
        get
        {
            if (fader == null)
            {
                fader = Show<UIFader>();
            }
            return fader;
        }
    }

    private void Awake()
    {
        Instance = this;
        // The UI lives on from the preloader scene into the game scenes.
        DontDestroyOnLoad(gameObject);
        pages = new UIObjectSystem<UIPage>(true, false);
        popups = new UIObjectSystem<UIPopup>(false, true);
        sharedObjects = new UIObjectSystem<UISharedObject>(false, false);
        debugObjects = new UIObjectSystem<UIDebugObject>(false, false);
        systems = new ISystem[] { pages, popups, sharedObjects, debugObjects };
    }

    public T Get<T>() where T : UIObject
    {
        return ((IGettable)SystemOf<T>()).Get<T>();
    }

    public T Show<T>() where T : UIObject
    {
        T obj = ((IShowable)SystemOf<T>()).Show<T>();
        SortLayers();
        return obj;
    }

    public T Hide<T>() where T : UIObject
    {
        return ((IHideable)SystemOf<T>()).Hide<T>();
    }

    public void HideAll<T>() where T : UIObject
    {
        ((IHideable)SystemOf<T>()).HideAll<T>();
    }

    public void Show(UIObject obj)
    {
        ((IShowable)SystemOf(obj)).Show(obj);
        SortLayers();
    }

    public void Hide(UIObject obj)
    {
        ((IHideable)SystemOf(obj)).Hide(obj);
    }

    public bool IsActiveInScene<T>() where T : UIObject
    {
        return pages.IsActive<T>() || popups.IsActive<T>() || sharedObjects.IsActive<T>() || debugObjects.IsActive<T>();
    }

    /// <summary>
    /// The back key goes to the top popup, or to the page when no popup is open.
    /// </summary>
    public void HandleBackButton()
    {
        if (!InputsEnabled)
        {
            return;
        }
        UIObject top = popups.Top();
        if (top == null)
        {
            top = pages.Top();
        }
        if (top != null)
        {
            top.OnBackButton();
        }
    }

    /// <summary>
    /// Orders the UI objects under CanvasForeground by layer (BaseOffset + Offset), so the last one
    /// is drawn on top; objects of the same layer keep their order.
    /// </summary>
    private void SortLayers()
    {
        List<UIObject> layers = new List<UIObject>(CanvasForeground.GetComponentsInChildren<UIObject>(true));
        layers.RemoveAll(obj => obj.transform.parent != CanvasForeground);
        layers = layers.OrderBy(obj => (int)obj.BaseOffset + obj.Offset).ToList();
        for (int i = 0; i < layers.Count; i++)
        {
            layers[i].transform.SetSiblingIndex(i);
        }
    }

    private ISystem SystemOf<T>() where T : UIObject
    {
        foreach (ISystem system in systems)
        {
            if (((ITypeHandler)system).HandlesTypeOf<T>())
            {
                return system;
            }
        }
        throw new UnityException(typeof(T) + " has no UI system in " + typeof(UIManager));
    }

    private ISystem SystemOf(UIObject obj)
    {
        if (obj is UIPage)
        {
            return pages;
        }
        if (obj is UIPopup)
        {
            return popups;
        }
        return obj is UISharedObject ? sharedObjects : debugObjects;
    }
}
