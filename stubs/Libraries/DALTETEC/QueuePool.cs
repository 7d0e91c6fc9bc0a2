// Stand-in for the studio library's QueuePool<T>: a pool of inactive copies of a prefab component.
using System.Collections.Generic;
using UnityEngine;

public class QueuePool<T> where T : Component
{
    private readonly T prefab;
    private readonly Transform parent;
    private readonly Queue<T> freeItems = new Queue<T>();
    private readonly List<T> usedItems = new List<T>();

    public QueuePool(T prefab, Transform parent, int initialAmount)
    {
        this.prefab = prefab;
        this.parent = parent;
        for (int i = 0; i < initialAmount; i++)
        {
            T item = Object.Instantiate(prefab, parent);
            item.gameObject.SetActive(false);
            freeItems.Enqueue(item);
        }
    }

    // The item comes out as it went in (inactive); the caller activates it.
    public T GetItemFromPool()
    {
        T item = freeItems.Count > 0 ? freeItems.Dequeue() : Object.Instantiate(prefab, parent);
        usedItems.Add(item);
        return item;
    }

    public void ReleaseItem(T item)
    {
        if (!usedItems.Remove(item))
        {
            return;
        }
        item.gameObject.SetActive(false);
        freeItems.Enqueue(item);
    }

    public void ReleaseAllItems()
    {
        for (int i = usedItems.Count - 1; i >= 0; i--)
        {
            ReleaseItem(usedItems[i]);
        }
    }
}
