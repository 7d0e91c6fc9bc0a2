using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The items a player wears in one customization slot.
/// </summary>
public class CharacterCustomizationHandler : MonoBehaviour
{
    private List<int> equippedItems = new List<int>();

    public void SetEquippedItems(List<int> items)
    {
        equippedItems = items;
    }

    public List<int> GetEquippedItems()
    {
        return equippedItems;
    }

    /// <summary>
    /// Type ids as in CustomizationItemData.Type (e.g. 6 for the end-of-hole effect).
    /// </summary>
    public List<CustomizationItemData> GetEquippedItemsOfType(int type)
    {
        List<CustomizationItemData> items = new List<CustomizationItemData>();
        foreach (int id in equippedItems)
        {
            CustomizationItemData item = Manager<CharacterCustomizationManager>.Get().GetCustomizationItem(id);
            if (item != null && item.Type.ID == type)
            {
                items.Add(item);
            }
        }
        return items;
    }
}
