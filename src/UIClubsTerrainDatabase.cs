using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Terrain icons and colours by terrain name.
/// </summary>
public class UIClubsTerrainDatabase : ScriptableObject
{
    public List<UIClubsTerrainData> Items = new List<UIClubsTerrainData>();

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
            Items.Add(found as UIClubsTerrainData);
        }
        return found;
    }
}
