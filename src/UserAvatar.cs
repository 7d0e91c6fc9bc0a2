/*
 * Builds avatar URLs from AvatarBaseUrl, a user id and a lower-cased size tier, and looks them up
 * in the sprite cache.
 */
using System;
using UnityEngine;

/// <summary>
/// Avatar picture URLs of players, served by the game server under AvatarBaseUrl.
/// </summary>
public static class UserAvatar
{
    public enum SizeTier
    {
        Small,
        Default,
    }

    public static string AvatarBaseUrl = "http://127.0.0.1/avatars/";

    public static string GetAvatarUrl(string userId)
    {
        return GetAvatarUrl(userId, SizeTier.Default);
    }

    public static string GetAvatarUrl(string userId, SizeTier size)
    {
        // For example, user id 42 with SizeTier.Small gives AvatarBaseUrl followed by
        // 42?size=small.
        return AvatarBaseUrl + userId + "?size=" + size.ToString().ToLowerInvariant();
    }

    public static string GetDefaultAvatarUrl()
    {
        return AvatarBaseUrl + "default";
    }

    public static Sprite GetOrRequestUserAvatar(string userId, Action<Sprite, string> onReceived, Action<string> onFailed, out string avatarUrl, SizeTier size)
    {
        // The URL goes back through avatarUrl so the caller can compare it with the URL that a
        // later onReceived call carries.
        avatarUrl = GetAvatarUrl(userId, size);
        return SpriteCacheManager.Instance.GetSpriteFromCache(avatarUrl, SpriteCacheManager.TEMPORARY_CATEGORY, onReceived, onFailed);
    }
}
