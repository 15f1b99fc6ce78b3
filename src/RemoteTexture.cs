using UnityEngine;

public abstract class RemoteTexture : MonoBehaviour
{
    private const string __previewName = "__RemoteTexture-Preview__";

    [SerializeField]
    protected bool loadOnStart;
    [SerializeField]
    protected string imageUrl;
    [SerializeField]
    protected Rect uvs = new Rect(0, 0, 1, 1);
    [SerializeField]
    protected Vector2 anchor = new Vector2(0.5f, 0.5f);
    [SerializeField]
    protected Vector3 customScale = new Vector3(1, 1, 1);
    protected Vector2 size;
    [SerializeField]
    protected bool priority = true; // To use GetTextureParallel or GetTexture
    
    //texture
    protected Texture2D myTexture;
    //query
    protected bool _isLoaded; // Image OR Bundle is Loaded inside myTexture
    protected bool _isLoading; // Image OR Bundle is Being Loaded
    //GetTexture
    private int requestNumber = -1;
    //GetTextureParallel
    private int parallelLoad;

    #region Virtual___________________________
    protected abstract void assignUVS();
    protected abstract void createSprite(Texture2D t2d);
    protected abstract void applyScale();
    protected abstract void applyAnchor();
    protected abstract void onTextureSet();
    #endregion

    #region MonoBehaviour_____________________
    protected virtual void Awake()
    {
        _isLoaded = false;
        _isLoading = false;
    }

    protected void Start()
    {
        if (loadOnStart)
        {
            string url = imageUrl;
            // Cleared so the same-URL check in LoadImage does not reject the URL set in the
            // Inspector.
            imageUrl = string.Empty; // It'll load anyway...
            LoadImage(url);
        }
        forceDestroyPreview();
    }
	
    private void OnDestroy()
    {
        DestroyTexture();
    }
    #endregion

    #region Properties_________________________
    public string CurrentImageURL
    {
        get { return imageUrl; }
    }

    public Vector2 OriginalSize
    {
        get { return size; }
    }

    public Rect UVS
    {
        get { return uvs; }
    }
    public virtual Rect FullSizeUVS
    {
        get
        {
            return new Rect()
            {
                x = (uvs.x * size.x),
                y = (uvs.y * size.y),
                width = (uvs.width * size.x),
                height = (uvs.height * size.y)
            };
        }
    }

    public Vector2 Anchor
    {
        get { return anchor; }
    }
    public Vector2 FullSizeAnchor
    {
        get { return new Vector2(anchor.x * size.x, anchor.y * size.y); }
    }

    public Vector3 CustomScale
    {
        get { return customScale; }
    }
    #endregion

    #region Public_____________________________
    public bool LoadImage(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            Log.WarningNoTrace(">>>RemoteTexture.LoadImage:: Null or Empty URL");
            return false;
        }
        // A loaded image blocks new loads; callers must call DestroyTexture first to swap images.
        if (_isLoaded)
        {
            Log.WarningNoTrace(">>>RemoteTexture.LoadImage:: Another Image is Already Loaded");
            return false;
        }
        if (_isLoading)
        {
            Log.WarningNoTrace(">>>RemoteTexture.LoadImage:: Another Images is been loading");
            return false;
        }
        if (string.Equals(imageUrl, url))
        {
            Log.WarningNoTrace(">>>RemoteTexture.LoadImage:: Trying to load the same image");
            return false;
        }

        // At this point nothing is loaded or loading, so this mainly resets the URL and state
        // fields.
        DestroyTexture();

        imageUrl = url;
        _isLoaded = false;
        _isLoading = true;
        // Accelerating TextureManager request!
        if (priority)
        {
            // The parallel path does not record a request number, so a stale callback is returned
            // to the cache instead of being installed.
            requestNumber = -1;
            int load = ++parallelLoad;
            RemoteTextureCache.GetTextureParallel(imageUrl, t =>
            {
                if (load == parallelLoad && _isLoading) setTexture(t);
                else returnTexture(t);
            });
        }
        else
        {
            requestNumber = RemoteTextureCache.GetTexture(imageUrl, setTexture);
        }

        return true;
    }

    private void setTexture(UnityEngine.Texture2D texture)
    {
        // This can happen for Any Reason
        //      isLoading/isLoaded is false, last image was unloaded during callback execution
        //      Trying to Load WebImage on Object that was DESTROYED!
        if (this == null)
        {
            Log.WarningNoTrace(">>>RemoteTexture.setTexture:: Current GameObject is null");
            returnTexture(texture);
            return;
        }

        //texture might contain errors like 'ImageFailedToDecode'. We still want to get this texture and keep then displayed on runtime
        //if the user fix the icon on the server and request again, we can fix this texture on same instance. 

        Texture2D textureCandidate = texture; 

        //Texture already set! Return and use current
        if(myTexture != null)
        {
            //detect if we setting the same texture.
            if (RemoteTextureCache.IsMatch(imageUrl, texture))
            {
                Log.WarningNoTrace (">>>RemoteTexture.setTexture:: Texture already set. New Image is a Match");
                // The old texture is returned while the new one is kept; the next check can still
                // switch back to the old one.
                returnTexture(myTexture);
                textureCandidate = texture;
            }

            if(RemoteTextureCache.IsMatch(imageUrl, myTexture))
            {
                Log.WarningNoTrace (">>>RemoteTexture.setTexture:: Texture already set. Old Image is a Match");
                // When the old texture matches the URL it wins, and the newly delivered texture is
                // returned to the cache.
                returnTexture(texture);
                textureCandidate = myTexture;
            }			
        }
        myTexture = textureCandidate;

        // The size must be set before createSprite, since FullSizeUVS scales the UVs by it.
        size = new Vector2(myTexture.width, myTexture.height);

        assignUVS();

        createSprite(myTexture);

        applyScale();

        applyAnchor();

        // The state flags change before the callback so the callback sees the image as loaded.
        _isLoaded = true;
        _isLoading = false;

        onTextureSet();
    }

    protected virtual void returnTexture(Texture2D t2d)
    {
        RemoteTextureCache.ReturnTexture(t2d);
    }
    
    public virtual void DestroyTexture()
    {
        if (myTexture != null)
        {
            // Texture is Cached. We can't Destroy it as it will be used by Another Instance!
            if (!RemoteTextureCache.ReturnTexture(imageUrl))
            {
                // Texture hasn't been Cached (maybe it was a texture in Memory), so this is our reference, we should be able to Destroy It!
                RemoteTextureCache.ReturnTexture(myTexture);
            }
        }

        if (_isLoading)
        { // Canceling Pending Request
            RemoteTextureCache.CancelRequest(requestNumber);
        }

        myTexture = null;
        _isLoaded = false;
        _isLoading = false;
        // The URL is cleared so the same URL can be loaded again later.
        imageUrl = string.Empty;
    }
    #endregion

    #region Private_____________________________
    private void forceDestroyPreview()
    {
        Transform t = gameObject.transform.FindChild(__previewName);
        if (t != null)
        {
            SpriteRenderer sr = t.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                Sprite s = sr.sprite;
                // Read before any destroy, because destroying the Sprite first would leave no way
                // to reach its texture.
                Texture2D t2d = sr.sprite.texture;

                GameObject.DestroyImmediate(t2d);
                GameObject.DestroyImmediate(s);
                GameObject.DestroyImmediate(sr);                
            }
            GameObject.DestroyImmediate(t.gameObject);
        }
    }
    #endregion
}
