using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprites looked up by name (icons, flags, tier logos); each one is loaded once.
/// </summary>
public class SpriteDatabase : ScriptableObject
{
    private readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

    public T Get<T>(string spriteName) where T : Object
    {
        Object asset;
        if (string.IsNullOrEmpty(spriteName))
        {
            return null;
        }
        if (!cache.TryGetValue(spriteName, out asset))
        {
            asset = Resources.Load<T>(spriteName);
            cache[spriteName] = asset;
        }
        return asset as T;
    }
}
