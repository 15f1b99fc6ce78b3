/*
 * Wraps one asset bundle record read from JSON, holding per-platform bundle versions and CRCs, a
 * URL, a type and a version, and exposes the pair that matches the running device. The constructor
 * resolves each key through MetaAssetBundleModel, so keys follow the short-key mode active at
 * construction time. Platform maps Unity's Application.platform to a string once and caches it in
 * a static field, and BundleVersion and BundleCrc switch on that string to pick the iOS or Android
 * values.
 */
using System;
using UnityEngine;
using GameDataModel.JSON;
using GameDataModel.Metas;

namespace GameDataModel.Models
{
    public class GameAssetBundleModel : GameBaseModel
    {
        private int _androidBundleVersion;
    	private int _version;
    	private string _url;
    	private long _iosBundleCrc;
    	private int _iosBundleVersion;
    	private long _androidBundleCrc;
    	private int _type;
    	/// <summary>
    	/// Static, so the platform string is computed once and shared by every instance.
    	/// </summary>
    	static private string _platform;
        public GameAssetBundleModel(InterfaceJson data)
            : base(data)
        {
            // Each absent key leaves its field at 0 or string.Empty, so a missing value reads the
            // same as a stored zero.
            _androidBundleVersion = data.Contains(MetaAssetBundleModel.meta_android_bundle_version)? data.GetObject(MetaAssetBundleModel.meta_android_bundle_version).GetInt : 0;
            _version = data.Contains(MetaAssetBundleModel.meta_version)? data.GetObject(MetaAssetBundleModel.meta_version).GetInt : 0;
            _url = data.Contains(MetaAssetBundleModel.meta_url)? data.GetObject(MetaAssetBundleModel.meta_url).GetString : string.Empty;
            // CRCs are read as long while versions are read as int.
            _iosBundleCrc = data.Contains(MetaAssetBundleModel.meta_ios_bundle_crc)? data.GetObject(MetaAssetBundleModel.meta_ios_bundle_crc).GetLong : 0;
            _iosBundleVersion = data.Contains(MetaAssetBundleModel.meta_ios_bundle_version)? data.GetObject(MetaAssetBundleModel.meta_ios_bundle_version).GetInt : 0;
            _androidBundleCrc = data.Contains(MetaAssetBundleModel.meta_android_bundle_crc)? data.GetObject(MetaAssetBundleModel.meta_android_bundle_crc).GetLong : 0;
            _type = data.Contains(MetaAssetBundleModel.meta_type)? data.GetObject(MetaAssetBundleModel.meta_type).GetInt : 0;
        }
        
    	public int AndroidBundleVersion
    	{
    		get {return _androidBundleVersion;} 
    	}

    	public int Version
    	{
    		get {return _version;} 
    	}

    	public string Url
    	{
    		get {return _url;} 
    	}

    	public long IosBundleCrc
    	{
    		get {return _iosBundleCrc;} 
    	}

    	public int IosBundleVersion
    	{
    		get {return _iosBundleVersion;} 
    	}

    	public long AndroidBundleCrc
    	{
    		get {return _androidBundleCrc;} 
    	}

    	public int Type
    	{
    		get {return _type;} 
    	}

    	public string Platform
    	{
    		get 
    		{ 
    			if(_platform == null) switch(Application.platform)
    				{							
    					case RuntimePlatform.IPhonePlayer :
    						_platform = "ios"; 
    						break;
						
    					case RuntimePlatform.Android :							
    						_platform = "android"; 
    						break;
    					// Editor, desktop and every other non-mobile player fall here as "common".
    					default:
    						_platform = "common"; 
    						break;
    				}
    			
    			return _platform;
    		} 
    	}

        public int BundleVersion
        {
            get {
                switch(Platform)
                {							
                    case "ios" :
                        return IosBundleVersion;
						
                    case "android":
                    // Common builds use the Android version; only iPhone players get the iOS one.
                    case "common":							
                        return AndroidBundleVersion;
                    default:
                        return AndroidBundleVersion;
                }
            }
        }

        public long BundleCrc
        {
            get {
                // Uses the same platform choice as BundleVersion, so version and CRC always come
                // from the same platform.
                switch(Platform)
                {							
                    case "ios" :
                        return IosBundleCrc; 
						
                    case "android" :							
                    case "common":		
                        return AndroidBundleCrc; 
                    default:
                        return AndroidBundleCrc; 
                }
            }
        }
    }
}
