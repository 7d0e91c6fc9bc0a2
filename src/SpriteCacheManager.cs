/*
 * Keeps downloaded sprites in per-category lists keyed by URL, dropping entries from the front
 * once a category exceeds its size. GetSpriteFromCache answers from the list, or starts a Download
 * coroutine that fetches the texture, wraps it in a sprite, appends it, trims the list and then
 * calls back. The downloading set is shared by all coroutines, so each URL is fetched once at a
 * time. Awake sets Instance and both category sizes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloaded sprites (avatars) by URL, kept per category. The temporary category drops its oldest
/// sprites beyond its size; the permanent one keeps everything.
/// </summary>
public class SpriteCacheManager : MonoBehaviour
{
    public static string TEMPORARY_CATEGORY = "temporary";
    public static string PERMANENT_CATEGORY = "permanent";

    public static SpriteCacheManager Instance { get; private set; }

    /// <summary>
    /// Read only in Awake, so changing it later does not resize the temporary category; that needs
    /// SetCacheSize.
    /// </summary>
    public int TemporaryCacheSize = 50;

    private readonly Dictionary<string, int> cacheSizes = new Dictionary<string, int>();
    // Oldest first in each category.
    private readonly Dictionary<string, List<KeyValuePair<string, Sprite>>> caches = new Dictionary<string, List<KeyValuePair<string, Sprite>>>();
    private readonly HashSet<string> downloading = new HashSet<string>();

    private void Awake()
    {
        Instance = this;
        cacheSizes[TEMPORARY_CATEGORY] = TemporaryCacheSize;
        cacheSizes[PERMANENT_CATEGORY] = int.MaxValue;
    }

    public int GetCacheSize(string category)
    {
        // Throws KeyNotFoundException for a category that neither Awake nor SetCacheSize has set.
        return cacheSizes[category];
    }

    public void SetCacheSize(string category, int size)
    {
        cacheSizes[category] = size;
        // Shrinking applies at once; a size of 0 empties the category.
        Trim(category);
    }

    /// <summary>
    /// The cached sprite, or null while it downloads; the callbacks then get the sprite or the
    /// failure with the URL they asked for.
    /// </summary>
    public Sprite GetSpriteFromCache(string url, string category, Action<Sprite, string> onReceived, Action<string> onFailed)
    {
        List<KeyValuePair<string, Sprite>> cache = CacheOf(category);
        // A hit does not move the entry, so eviction follows insertion order, not use.
        int index = cache.FindIndex(entry => entry.Key == url);
        if (index >= 0)
        {
            return cache[index].Value;
        }
        StartCoroutine(Download(url, category, onReceived, onFailed));
        return null;
    }

    private IEnumerator Download(string url, string category, Action<Sprite, string> onReceived, Action<string> onFailed)
    {
        // One download per URL; later requests wait for it and read the cache.
        if (downloading.Contains(url))
        {
            // Checks once per frame until the first download of this URL ends, then falls through
            // to the cache lookup below.
            while (downloading.Contains(url))
            {
                yield return null;
            }
        }
        else
        {
            downloading.Add(url);
            WWW www = new WWW(url);
            yield return www;
            // On an error or a missing texture nothing is cached, so the lookup below misses and
            // onFailed runs.
            if (string.IsNullOrEmpty(www.error) && www.texture != null)
            {
                Texture2D texture = www.texture;
                CacheOf(category).Add(new KeyValuePair<string, Sprite>(url, Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f))));
                Trim(category);
            }
            www.Dispose();
            // Removed only after the sprite is added, so waiting coroutines find the cache already
            // filled.
            downloading.Remove(url);
        }
        int index = CacheOf(category).FindIndex(entry => entry.Key == url);
        if (index >= 0)
        {
            if (onReceived != null)
            {
                onReceived(CacheOf(category)[index].Value, url);
            }
        }
        else if (onFailed != null)
        {
            onFailed(url);
        }
    }

    private List<KeyValuePair<string, Sprite>> CacheOf(string category)
    {
        List<KeyValuePair<string, Sprite>> cache;
        if (!caches.TryGetValue(category, out cache))
        {
            cache = new List<KeyValuePair<string, Sprite>>();
            caches[category] = cache;
        }
        return cache;
    }

    private void Trim(string category)
    {
        List<KeyValuePair<string, Sprite>> cache = CacheOf(category);
        int size;
        // A category with no size set is never trimmed.
        if (cacheSizes.TryGetValue(category, out size) && cache.Count > size)
        {
            // Drops the oldest entries from the front; with size 50 and 51 entries, only entry 0
            // goes.
            cache.RemoveRange(0, cache.Count - size);
        }
    }
}
