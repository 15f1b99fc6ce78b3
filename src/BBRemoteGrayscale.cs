/*
 * Swaps the shader of the sprite that the sibling TK2DRemoteTexture reports through OnSpriteSet
 * for a grayscale shader found by name. It then drives that shader's _blend property: the
 * configured blend while grayscale is on, zero while it is off. SetGrayscale may be called before
 * any sprite arrives; the flag is kept and applied when SetSprite runs.
 */
using UnityEngine;

/// <summary>
/// Grayscale functionality for TK2DRemoteTexture objects.
/// </summary>
[RequireComponent (typeof(TK2DRemoteTexture))]
public class BBRemoteGrayscale : MonoBehaviour {
	[SerializeField] private string _grayscaleShaderName = "BBPuzzle/Grayscale";
	[Range(0f, 1f)]
	[SerializeField] private float _blend = 1f;

	private TK2DRemoteTexture _spriteLoader;
	private tk2dBaseSprite _sprite;
	private Shader _grayscaleShader;
	private bool _grayscaleEnabled;

	#region MonoBehaviour methods
	private void Awake () {
		_spriteLoader = GetComponent<TK2DRemoteTexture>();
		_grayscaleShader = Shader.Find(_grayscaleShaderName);
		_grayscaleEnabled = false;
	}
	
	private void OnEnable () {
		_spriteLoader.OnSpriteSet += SetSprite;
	}

	private void OnDisable () {
		_spriteLoader.OnSpriteSet -= SetSprite;
	}
	#endregion
	
	/// <summary>
	/// Acts only when a different sprite is reported, giving the new sprite the grayscale shader
	/// and the current grayscale state.
	/// </summary>
	private void SetSprite (tk2dSprite sprite) {
		if (_sprite != sprite) {
			_sprite = sprite;
			_sprite.renderer.material.shader = _grayscaleShader;
			_sprite.renderer.material.SetFloat("_blend", _grayscaleEnabled ? _blend : 0f);
		}
	}

#region external methods
	public void SetGrayscale (bool grayscaleEnabled) {
		if (_grayscaleEnabled != grayscaleEnabled) {
			_grayscaleEnabled = grayscaleEnabled;
			if (_sprite != null) {
				_sprite.renderer.material.SetFloat("_blend", _grayscaleEnabled ? _blend : 0f);
			}
		}
	}
#endregion
}
