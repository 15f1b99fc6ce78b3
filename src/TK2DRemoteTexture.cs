using System;
using UnityEngine;

/// <summary>
/// A remote image shown as a tk2dSprite on a child object. OnSpriteSet tells when a new sprite is
/// in place.
/// </summary>
public class TK2DRemoteTexture : RemoteTexture
{
	public event Action<tk2dSprite> OnSpriteSet;

	private tk2dSprite _sprite;
	private Action<tk2dSprite> _onLoaded;

	public tk2dSprite myCurrentSprite {
		get { return _sprite; }
	}

	/// <summary>
	/// Loads the image and calls callback with its sprite; false (and no call) when no load starts,
	/// as for an empty url or while another image is loaded.
	/// </summary>
	public bool LoadImage(string url, Action<tk2dSprite> callback)
	{
		_onLoaded = callback;
		return LoadImage(url);
	}

	public override void DestroyTexture()
	{
		if (_sprite != null) {
			Destroy(_sprite.gameObject);
		}
		_sprite = null;
		base.DestroyTexture();
	}

	protected override void assignUVS()
	{
		// The sprite is made from the whole texture; uvs only give its size (FullSizeUVS).
	}

	protected override void createSprite(Texture2D t2d)
	{
		if (_sprite != null) {
			Destroy(_sprite.gameObject);
		}
		GameObject go = new GameObject(FullSizeUVS.width + "x" + FullSizeUVS.height);
		go.layer = gameObject.layer;
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.AddComponent<MeshRenderer>();
		_sprite = go.AddComponent<tk2dSprite>();
	}

	protected override void applyScale()
	{
		_sprite.scale = customScale;
	}

	/// <summary>
	/// Moves the sprite so the anchor point (0..1 from the top left) sits at this object's origin.
	/// </summary>
	protected override void applyAnchor()
	{
		Rect r = FullSizeUVS;
		_sprite.transform.localPosition = new Vector3((0.5f - anchor.x) * r.width * customScale.x, (anchor.y - 0.5f) * r.height * customScale.y, 0f);
	}

	protected override void onTextureSet()
	{
		Action<tk2dSprite> callback = _onLoaded;
		_onLoaded = null;
		if (callback != null) {
			callback(_sprite);
		}
		if (OnSpriteSet != null) {
			OnSpriteSet(_sprite);
		}
	}
}
