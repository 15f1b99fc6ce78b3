/// <summary>
/// Texture request kinds, with Cache as 0 and Download as 1.
/// </summary>
public enum RemoteTextureCacheRequestType
    {
        Cache    = 0,
        Download = 1
    }
