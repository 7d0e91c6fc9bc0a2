using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Customization item colours by rarity name.
/// </summary>
public class UICustomizationsDatabase : ScriptableObject
{
    public List<UICustomizationData> Items = new List<UICustomizationData>();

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
            Items.Add(found as UICustomizationData);
        }
        return found;
    }
}
