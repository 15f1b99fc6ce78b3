/*
 * On Start, this singleton locks the screen to landscape auto-rotation, reduces the pixel size to
 * a width:height ratio, sets the target frame rate and picks an asset platform from screen DPI.
 * The platform enum's name is passed to tk2dSystem.CurrentPlatform, and the ratio and platform are
 * exposed through read-only properties.
 */
using UnityEngine;
using BridaFen.Common.Singleton;

public class ScreenManager : Singleton<ScreenManager>
{
	public enum Platform
	{
		Low,
		Med,
		Hig
	}

    int _screenWidthRatio;
    int _screenHeightRatio;
    int _targetFrameRate = 60;
    Platform _platform;

    public int ScreenWidth
    {
        get { return Screen.width; }
    }

	public Platform CurrentPlatform
	{
		get { return _platform; }
	}

    public int ScreenHeight
    {
        get { return Screen.height; }
    }

	public float ScreenDPI
	{
		get { return Screen.dpi; }
	}

	public int ScreenWidthRatio
	{
		get { return _screenWidthRatio; }
	}
	
	public int ScreenHeightRatio
	{
		get { return _screenHeightRatio; }
	}
	
	public string ScreenRatio
	{
		get { return _screenWidthRatio + ":" + _screenHeightRatio; }
	}

	public string AssetPlatform
	{
		get { return _screenWidthRatio + ":" + _screenHeightRatio; }
	}

    void Start()
    {
        SetOrientation();

        // Dividing both sides by their highest common factor gives the reduced ratio: 1920x1080
        // has factor 120, giving 16:9.
        int hcf = FindHCF(ScreenWidth, ScreenHeight);
        _screenWidthRatio = ScreenWidth / hcf;
        _screenHeightRatio = ScreenHeight / hcf;

        Application.targetFrameRate = _targetFrameRate;

        _platform = GetAssetPlatform();
        tk2dSystem.CurrentPlatform = _platform.ToString();
    }

	Platform GetAssetPlatform()
	{
		// Screens at 310 DPI or more use Med assets; all others, including a DPI that Unity
		// reports as 0, use Low.
		if(ScreenDPI >= 310f)
			return Platform.Med;
		else
			return Platform.Low;
	}

    int FindHCF(int w, int h)
    {
        // Order matters!
        if (w < h)
        {
            int temp = w;
            w = h;
            h = temp;
        }
        // Now find the HCF
        while (true)
        {
            // Euclid's algorithm: 1920,1080 becomes 1080,840, then 840,240, then 240,120, where
            // the remainder is 0, so 120 is returned.
            var remainder = w % h;
            if (remainder == 0)
            {
                return h;
            }
            w = h;
            h = remainder;
        }
    }

    public void SetOrientation()
    {
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.orientation = ScreenOrientation.AutoRotation;
    }
}
