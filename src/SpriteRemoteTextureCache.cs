using UnityEngine;
using System.Collections.Generic;
using BridaFen.Common.Singleton;

public class SpriteRemoteTextureCache : HeavySingleton<SpriteRemoteTextureCache>
{
    private Dictionary<string, SpriteRemoteTextureCacheItem> cache = new Dictionary<string, SpriteRemoteTextureCacheItem>();
    private List<string> keysToRemove = new List<string>();

    public Dictionary<string, SpriteRemoteTextureCacheItem> Cache { get { return cache; } }

    void Awake()
    {
        // The cache only prunes itself when the texture cache raises its clean event; nothing is
        // removed between those events.
        RemoteTextureCache.SubscribeToCleanEvent(CleanUnused);
    }

    public static bool isCached(SpriteRemoteTextureCacheRequest request)
    {
        return HeavySingleton<SpriteRemoteTextureCache>.instance.cache.ContainsKey(request.GetKey());
    }

    /// <summary>
    /// Gets the sprite with the request configuration. if we already have the element, we use cache
    /// </summary>
    /// <returns>The sprite.</returns>
    /// <param name="request">Request.</param>
    public static GameObject GetSprite(SpriteRemoteTextureCacheRequest request)
    {
        return HeavySingleton<SpriteRemoteTextureCache>.instance.doGetSprite(request);
    }

    public static void Return(SpriteRemoteTextureCacheRequest request)
    {
        string key = request.GetKey();
        if (HeavySingleton<SpriteRemoteTextureCache>.instance.cache.ContainsKey(key))
        {
            // Counts can go below zero if an entry is returned more times than it was fetched; the
            // clean pass treats anything at zero or below as unused.
            HeavySingleton<SpriteRemoteTextureCache>.instance.cache[key].UserCount--;
        }
        else
        {
            Log.Warning(">>>SpriteRemoteTextureCache.Return:: Trying to return an uncached element");
        }
    }

    public static void CleanUnused()
    {
        HeavySingleton<SpriteRemoteTextureCache>.instance.doCleanUnused();
    }

    private void doCleanUnused()
    {
        // Clean the unused CacheItems
        keysToRemove.Clear();
        // Keys are collected first and removed afterwards, since removing from a Dictionary while
        // enumerating it throws.
        foreach (string key in cache.Keys)
        {
            if (cache[key].UserCount <= 0)
            {
                keysToRemove.Add(key);
            }
        }
        
        // Destroy the Data in Cache and Remove the Item from the Caches List
        for (int i=0; i<keysToRemove.Count; i++)
        {
            // Destroys the shared Sprite asset, so any renderer still pointing at it loses its
            // image.
            GameObject.Destroy(cache[keysToRemove[i]].Data);
            cache.Remove(keysToRemove[i]);
        }
        Log.Info(">>>SpriteRemoteTextureCache.doCleanUnused:: Deleted {0} Textures", keysToRemove.Count);

        keysToRemove.Clear();
    }

    private GameObject doGetSprite(SpriteRemoteTextureCacheRequest request)
    {
        string key = request.GetKey();
        if (!cache.ContainsKey(key))
        {
            //create the sprite and the object
            SpriteRemoteTextureCacheItem item = generateItem(request);
            // Stored under the item's own key, computed from the same request fields, so it
            // matches the key looked up next.
            cache.Add(item.Key, item);
        }
        SpriteRemoteTextureCacheItem ret = cache[key];
        // Incremented on hits and misses alike, so a new entry starts with one user.
        ret.UserCount++;
        ret.HitCount++;
        
        return generateSpriteFromCache(ret);
    }

    private SpriteRemoteTextureCacheItem generateItem(SpriteRemoteTextureCacheRequest req)
    {
#pragma warning disable
        //Pixel Per Unity make sure that in 1:1 a 100x100px image will fit in a 100x100 quad
        //SpriteMeshType - NOT Usable! Not available to add qos mesh to these high level sprites.
        //Extrude - We need to wait until unity update this!
        Sprite sprite = Sprite.Create(req.texture, req.rect, req.pivot, req.pixelsPerUnit, req.extrude, req.meshType, req.border);
#pragma warning restore
        return new SpriteRemoteTextureCacheItem(req.GetKey(), sprite);
    }

    private GameObject generateSpriteFromCache(string key)
    {
        return generateSpriteFromCache(cache[key]);
    }

    private GameObject generateSpriteFromCache(SpriteRemoteTextureCacheItem item)
    {
        // A fresh renderer object per caller, so each user owns and destroys its own GameObject
        // while the Sprite stays shared.
        GameObject go = new GameObject();
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = item.Data;
        go.transform.Zero(); // Always Zero! ;)

        return go;
    }
}
