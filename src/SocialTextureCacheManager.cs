/*
 * Static cache of textures keyed by URL, shared across the whole process. CacheTexture replaces
 * any earlier entry for the same key and ignores null input; GetTexture returns null for a null or
 * unknown key.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocialTextureCacheManager
{
    private static Dictionary<string, Texture2D> textureCache = new Dictionary<string, Texture2D>();

    public static void CacheTexture(string url, Texture2D texture)
    {
        if (url != null && texture != null)
        {
            textureCache[url] = texture;
        }
    }

    public static Texture2D GetTexture(string url)
    {
        Texture2D texture = null;
        if (url != null)
        {
            textureCache.TryGetValue(url, out texture);
        }

        return texture;
    }

    /// <summary>
    /// Unlike the other two methods, url must be non-null, since Dictionary.ContainsKey throws on a
    /// null key.
    /// </summary>
    public static bool ContainsTexture(string url)
    {
        return textureCache.ContainsKey(url);
    }
}
