using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Box models, effects and icons by box category name.
/// </summary>
public class BoxDatabase : ScriptableObject
{
    public List<BoxData> Items = new List<BoxData>();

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
            Items.Add(found as BoxData);
        }
        return found;
    }
}
