using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Club panel styles by rarity name.
/// </summary>
public class UIClubsCategoryDataBase : ScriptableObject
{
    public List<UIClubsCategoryData> Items = new List<UIClubsCategoryData>();

    /// <summary>
    /// An entry the asset lacks is added blank, so it shows the default look.
    /// </summary>
    public T Get<T>(string name) where T : ScriptableObject
    {
        T found = Items.Find(item => item != null && item.name == name) as T;
        if (found == null)
        {
            found = CreateInstance<T>();
            found.name = name;
            Items.Add(found as UIClubsCategoryData);
        }
        return found;
    }
}
