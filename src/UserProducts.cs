using System.Collections.Generic;

/// <summary>
/// Products the player owns (id to quantity) and the ids not yet seen in the customization pages.
/// </summary>
public class UserProducts
{
    private readonly Dictionary<int, int> quantities = new Dictionary<int, int>();
    private readonly List<int> newItems = new List<int>();

    /// <summary>
    /// Sets the owned quantity. With markNew, a product owned for the first time is marked new.
    /// </summary>
    public void SetProduct(int id, int quantity, bool markNew = true)
    {
        if (markNew && quantity > 0 && !IsProductOwned(id) && !newItems.Contains(id))
        {
            newItems.Add(id);
        }
        quantities[id] = quantity;
    }

    public int GetQuantity(int id)
    {
        int quantity;
        return quantities.TryGetValue(id, out quantity) ? quantity : 0;
    }

    public bool IsProductOwned(int iD)
    {
        return GetQuantity(iD) > 0;
    }

    public bool IsNewItem(int iD)
    {
        return newItems.Contains(iD);
    }

    public List<int> GetNewItemsList()
    {
        return newItems;
    }

    public int NewItemsCount()
    {
        return newItems.Count;
    }

    /// <summary>
    /// The item has been seen, so it loses its "new" badge.
    /// </summary>
    public void UpdateNewItems(int iD)
    {
        newItems.Remove(iD);
    }

    /// <summary>
    /// Leaving the customization page counts every new item as seen.
    /// </summary>
    public void FreeNewItems()
    {
        newItems.Clear();
    }
}
