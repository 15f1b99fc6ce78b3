using UnityEngine;

/**
 * Applies a configured shader to the material of this object's sprite on demand. The shader is looked
 * up at Awake, and UpdateShader can be called by the parent UI after it has loaded all its sprites.
 */
[RequireComponent(typeof(tk2dBaseSprite))]
public class BBLandmarkShaderController : MonoBehaviour
{
	[SerializeField]
	private string _shaderName = "Sprites/Default"; // Name of the shader to apply to the sprite
	private tk2dBaseSprite _sprite; // The sprite component using the landmark shader
	private Shader _shader; // The shader to apply to the sprite

	/**
	 * Caches the sprite component and looks up the shader.
	 */
	void Awake()
	{
		_sprite = GetComponent<tk2dBaseSprite>();
		// The shader is looked up only once, at Awake, so changing _shaderName later has no
		// effect.
		_shader = Shader.Find(_shaderName);
	}

	/**
	 * Call this method to update the rendered material to use the landmark shader.
	 */
	public void UpdateShader()
	{
		if (_sprite != null)
		{
			// Accessing renderer.material gives this renderer its own material instance, so the
			// shader change stays on this sprite.
			_sprite.renderer.material.shader = _shader;
		}
	}
}
