/*
 * Base class for UI panels. Subclasses implement show and hide, and call the protected Invoke
 * helpers to raise the four lifecycle events, each passing this object. Setup puts a fresh
 * instance under the foreground canvas at unit scale and zero anchored position, then deactivates
 * it until it is shown.
 */
using UnityEngine;
using System;

public abstract class UIObject : MonoBehaviour, IShowable, IShowableEvents, IHideable, IHideableEvents, IOffset
{
    [HideInInspector]
    public RectTransform MyRectTransform;

    public OffsetType BaseOffset { get; protected set; }

    /// <summary>
    /// Plain settable value next to the BaseOffset that subclasses assign.
    /// </summary>
    public int Offset { get; set; }

    public abstract T Show<T>() where T : UIObject;

    public abstract T Hide<T>() where T : UIObject;

    public abstract void HideAll<T>() where T : UIObject;

    public abstract void Hide(UIObject obj);

    public abstract void Show(UIObject obj);

    public event Action<UIObject> ShowStart;
    public event Action<UIObject> ShowEnd;
    public event Action<UIObject> HideStart;
    public event Action<UIObject> HideEnd;


    protected virtual void Awake()
    {
        MyRectTransform = GetComponent<RectTransform>();
    }

    protected virtual void InvokeShowStart()
    {
        if (ShowStart != null)
        {
            ShowStart(this);
        }
    }

    protected virtual void InvokeShowEnd()
    {
        if (ShowEnd != null)
        {
            ShowEnd(this);
        }
    }

    protected virtual void InvokeHideStart()
    {
        if (HideStart != null)
        {
            HideStart(this);
        }
    }

    protected virtual void InvokeHideEnd()
    {
        if (HideEnd != null)
        {
            HideEnd(this);
        }
    }

    /// <summary>
    /// Empty hooks; subclasses override them for back-button handling and show or hide sounds.
    /// </summary>
    public virtual void OnBackButton()
    {

    }

    public virtual void PlayShowSound()
    {

    }

    public virtual void PlayHideSound()
    {

    }

    public void Setup()
    {
        gameObject.transform.SetParent(UIManager.Instance.CanvasForeground, false);
        gameObject.transform.localScale = Vector3.one;

        // Covers the case where Awake has not run yet, for example on an inactive object, by
        // fetching the RectTransform here.
        if (MyRectTransform == null)
        {
            MyRectTransform = GetComponent<RectTransform>();
        }

        MyRectTransform.anchoredPosition = Vector2.zero;

        gameObject.SetActive(false);
    }

}
