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
        if (url != null)
        {
            return textureCache[url];
        }

        return null;
    }

    public static bool ContainsTexture(string url)
    {
        return textureCache.ContainsKey(url);
    }
}
