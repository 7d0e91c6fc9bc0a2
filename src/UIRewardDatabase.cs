using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reward page data (chat bots) by name.
/// </summary>
public class UIRewardDatabase : ScriptableObject
{
    public List<UIRewardData> Items = new List<UIRewardData>();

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
            Items.Add(found as UIRewardData);
        }
        return found;
    }
}
