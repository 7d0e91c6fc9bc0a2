using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A vertical list scrolled one row at a time. Its rows are the children of scrollerContent (the
/// pool); the page fills them, and hears of the current row through Signal_OnActualItemChanged.
/// </summary>
public class ScrollerController : MonoBehaviour
{
    public GameObject scrollerContent;
    public float itemSize = 100f;
    public float itemsSpace;
    public int offset;
    public bool snappingOn = true;
    public bool disactivateItemsOutOfScroll;

    private List<GameObject> itemsPool;
    private int itemsCount;
    private float minDragIdx;
    private float maxDragIdx;
    private int actualItemIdx;

    public List<GameObject> ItemsPool()
    {
        if (itemsPool == null)
        {
            itemsPool = new List<GameObject>();
            foreach (Transform child in scrollerContent.transform)
            {
                itemsPool.Add(child.gameObject);
            }
        }
        return itemsPool;
    }

    public int ItemsPoolSize()
    {
        return ItemsPool().Count;
    }

    public GameObject GetItemFromPool(int index, bool activate)
    {
        GameObject item = ItemsPool()[index];
        if (activate)
        {
            item.SetActive(true);
        }
        return item;
    }

    /// <summary>
    /// Hides the row past the list's end; the pool keeps it for the next fill.
    /// </summary>
    public void DeattachChild(int index)
    {
        ItemsPool()[index].SetActive(false);
    }

    /// <summary>
    /// Starts a list of count entries. The pool keeps its rows across fills: those a page parked
    /// outside the content come back into it, those taken out for good (no parent) leave, and the
    /// content's new rows join.
    /// </summary>
    public void Init(int count)
    {
        itemsCount = count;
        foreach (GameObject item in ItemsPool())
        {
            if (item != null && item.transform.parent != null)
            {
                item.transform.SetParent(scrollerContent.transform, false);
            }
        }
        itemsPool = null;
        ItemsPool();
    }

    public void SetupMinMaxDragIdx(float min, float max)
    {
        minDragIdx = min;
        maxDragIdx = max;
    }

    public int GetActualItemIdx()
    {
        return actualItemIdx;
    }

    /// <summary>
    /// Scrolls to the entry, kept within the list and the drag limits.
    /// </summary>
    public void SetScrollActualItemIdx(int index)
    {
        index = (int)Mathf.Clamp(index, Mathf.Ceil(minDragIdx), Mathf.Floor(maxDragIdx));
        actualItemIdx = Mathf.Clamp(index, 0, Mathf.Max(0, itemsCount - 1));
        scrollerContent.transform.localPosition = new Vector3(0f, actualItemIdx * (itemSize + itemsSpace), 0f);
        UIObject page = GetComponentInParent<UIObject>();
        if (page != null)
        {
            page.SendMessage("Signal_OnActualItemChanged", actualItemIdx, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Where entry index sits in the content; index 0 is offset below the top.
    /// </summary>
    public Vector3 IdxToLocalPosition(float index)
    {
        return new Vector3(0f, offset - index * (itemSize + itemsSpace), 0f);
    }
}
