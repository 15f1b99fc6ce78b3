using System;
using UnityEngine;

/// <summary>
/// Loads the picture from the asset host, through a TK2DRemoteTexture on the same object.
/// </summary>
public class RemoteSpriteLoader : SpriteLoader
{
	private TK2DRemoteTexture _texture;

	/// <summary>
	/// The url of an image on the asset host; a full url is kept as it is.
	/// </summary>
	public static string GetSpriteURL(string image)
	{
		if (string.IsNullOrEmpty(image) || image.Contains("://")) {
			return image;
		}
		return string.Format("{0}/images/{1}", AppConfig.AssetHost, image);
	}

	public static string GetSpriteURL(string id, Type type)
	{
		switch (type) {
		case Type.Face:
			return GetSpriteURL(string.Format("faces/{0}.png", id));
		case Type.FaceBig:
			return GetSpriteURL(string.Format("faces_big/{0}.png", id));
		case Type.Pedestal:
			return GetSpriteURL(string.Format("pedestals/{0}.png", id));
		default:
			return GetSpriteURL(string.Format("tutorial/{0}", id));
		}
	}

	private TK2DRemoteTexture texture {
		get {
			if (_texture == null) {
				_texture = GetComponent<TK2DRemoteTexture>();
				if (_texture == null) {
					_texture = gameObject.AddComponent<TK2DRemoteTexture>();
				}
			}
			return _texture;
		}
	}

	public override bool Reload(Action<tk2dSprite> callback)
	{
		string url = GetSpriteURL(_id, _type);
		if (string.IsNullOrEmpty(_id) || url == texture.CurrentImageURL) {
			return false;
		}
		texture.DestroyTexture();
		return texture.LoadImage(url, callback);
	}
}
