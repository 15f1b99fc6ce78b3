using UnityEngine;

public class SpriteRemoteTextureCacheItem
{
    public string Key;
    public Sprite Data;
    public int HitCount;
    /// <summary>
    /// Tracks live users of Data; entries at zero or below are removed on the next clean.
    /// </summary>
    public int UserCount; // Increments when call GetSprite and Decrements when Calls Return

    public SpriteRemoteTextureCacheItem(string key, Sprite data)
    {
        this.Key = key;
        this.Data = data;
        // Both counts start at zero; doGetSprite raises them immediately after the item is
        // created.
        this.HitCount = 0;
        this.UserCount = 0;
    }
}
