using System;
using UnityEngine;
using BridaFen.Storage;

public class SpriteRemoteTexture : RemoteTexture
{
    private SpriteRemoteTextureCacheRequest _currentRequest = new SpriteRemoteTextureCacheRequest();

    private GameObject _mySpriteObject;
    private SpriteRenderer _mySprite;
    private Action<SpriteRenderer> _onFinishCallback;

    [SerializeField]
    private SpriteMeshType _meshType;

    public SpriteRenderer sprite { get { return _mySprite; } }

    /// <summary>
    /// Sets the on finish callback used while the sprite is not available for use
    /// </summary>
    /// <param name="action">
    /// Delegate function
    /// </param>
    public void SetOnFinishCallback(Action<SpriteRenderer> action)
    {
        _onFinishCallback = action;
    }

    public override void DestroyTexture()
    {
        if (myTexture != null)
        { // Clear the Cache Request
            SpriteRemoteTextureCache.Return(_currentRequest);
            // Cleared after returning so a second DestroyTexture, or returnTexture, cannot build
            // the same key and decrement that entry again.
            _currentRequest.Clear();
        }
        if (_mySprite != null)
        { // Clear the Sprite form Memory
            // The renderer is destroyed before its object; the shared Sprite in the cache is left
            // alone, since other instances may still be showing it.
            GameObject.Destroy(_mySprite);
        }
        if (_mySpriteObject != null)
        { // Clean the Transform
            GameObject.Destroy(_mySpriteObject);
        }
        _mySpriteObject = null;
        // Hold on! We are calling parent function later...
        _mySprite = null; // Just to make sure, avoid weird behaviors...
        // The base call runs last because it sets myTexture to null, and the check at the top of
        // this method depends on myTexture.
        base.DestroyTexture();
    }

    protected override void assignUVS()
    {
        //Sprite Renderers do not contain UVs, they contain a texture and a rectangle that define a sprite to display.
        //By changing which rectangle is specified in the Sprite Renderer, you can change what sprite it displays. Sprites do not make
        // sense anymore, they are only displaying textures

        // Do Absolutly Nothing! My Rect is setup when creating sprite
    }

    protected override void createSprite(Texture2D t2d)
    {
        // Notice:
        //      Texture Manager will fail if u pass it an invalid image
        //          In case the image is corrupted Texture Manager will use the ImageViewImage fallback image
        //          This will allow the images to be displayed in the correct aspect ratio
        //          bundles are server-side dependent, so, be careful!

        // Setup the Cache Request
        // The Extrude is Ignored in a Unity Sprite, but we'll Keep This Here
        //      In case Unity allows this in the Future, we'll have the parameter ready to use!
        _currentRequest.Clear();
        _currentRequest.texture = t2d;
        // The y pivot is flipped because the anchor counts from the top while sprite pivots count
        // from the bottom; an anchor y of 0.2 gives a pivot of 0.8.
        _currentRequest.pivot = new Vector2(anchor.x, 1 - anchor.y);
        // Pixel rect from the UVs and size set just before this call; Sprite.Create fails if the
        // rect falls outside the texture.
        _currentRequest.rect = FullSizeUVS;
        _currentRequest.meshType = _meshType;

        // Every call returns a new GameObject, even on a cache hit; only the Sprite asset is
        // shared, and each call adds one user to the entry.
        _mySpriteObject = SpriteRemoteTextureCache.GetSprite(_currentRequest);
        _mySpriteObject.transform.parent = transform;
        // Resets the local transform after parenting so the sprite sits at the parent's origin
        // instead of keeping its old world position.
        _mySpriteObject.transform.Zero();
        _mySpriteObject.layer = gameObject.layer;
        _mySpriteObject.name = FileStorage.GetFilename(CurrentImageURL);
        _mySprite = _mySpriteObject.GetComponent<SpriteRenderer>();
    }

    protected override void applyScale()
    {
        _mySprite.gameObject.transform.localScale = customScale;
    }

    protected override void applyAnchor()
    {
        //By changing the pivot position, you can change the center of the sprite. This affects both the RotationGizmo which shows which point
        // of the sprite will rotate as well as the origin of the sprite when it is being used in a SpriteRenderer.

        // WE ARE DOING THIS IN createSprite!
        //      Sprite = Unity Engine Dependent
        //      So, first, we create a rect that is compatible with the engine, 
        //           THEN, we setup the Sprite using this rect. 
        //           Otherwise, Unity will fail!
    }

    protected override void onTextureSet()
    {
        if (_onFinishCallback != null)
        {
            _onFinishCallback(_mySprite);
        }
    }

    protected override void returnTexture(UnityEngine.Texture2D t2d)
    {
        // Gives back this instance's share of the sprite before the base class returns the
        // texture, while the request still holds the texture its key is built from.
        SpriteRemoteTextureCache.Return(_currentRequest);
        _currentRequest.Clear();

        base.returnTexture(t2d);
    }
}
