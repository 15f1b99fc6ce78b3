/*
 * Holds the parameters SpriteRemoteTextureCache needs to create a sprite and derives the cache key
 * from them. One instance can be filled, looked up, and reset with Clear for reuse.
 */
using UnityEngine;

public class SpriteRemoteTextureCacheRequest
{    
    public Texture2D texture;
    public Rect rect;
    public Vector2 pivot;
    public uint extrude;
    public float pixelsPerUnit = 1;
    public SpriteMeshType meshType = SpriteMeshType.Tight;
    public Vector4 border = Vector4.zero;

    public SpriteRemoteTextureCacheRequest()
    {
        texture = null;
        rect = new Rect(0, 0, 1, 1);
        pivot = new Vector2(0.5f, 0.5f);
    }

    public SpriteRemoteTextureCacheRequest(Texture2D texture)
    {
        this.texture = texture;
        // The rect covers the whole texture, so a 256x128 texture gives (0, 0, 256, 128). The
        // texture must not be null here.
        rect = new Rect(0, 0, texture.width, texture.height);
        pivot = new Vector2(0.5f, 0.5f);
    }

    public void Clear()
    {
        texture = null;
        rect = new Rect(0, 0, 1, 1);
        pivot = new Vector2(0.5f, 0.5f);
        pixelsPerUnit = 1;
        extrude = 0;
        meshType = SpriteMeshType.Tight;
        border = Vector4.zero;
    }

    public string GetKey()
    {
        // Every field goes into the key, so requests that differ in any parameter get separate
        // cache entries. The texture must be set first, because its hash code is read.
        string s = string.Format("T:{0}-R:[{1},{2},{3},{4}]-P:[{5},{6}]-PX:{7}-EX:{8}-M:{9}-B:[{10},{11},{12},{13}]", 
                                    texture.GetHashCode(),
                                    rect.x, rect.y, rect.width, rect.height,
                                    pivot.x, pivot.y,
                                    pixelsPerUnit,
                                    extrude,
                                    meshType.GetHashCode(),
                                    border.x, border.y, border.z, border.w);
        // Hashing turns the long formatted string into a fixed-length key.
        s = HashUtility.SHA1Sum(s);
        Log.InfoNoTrace(">>>SpriteRemoteTextureCacheRequest.GetKey:: SHA1 Key={0}", s);
        return s;
    }
}
