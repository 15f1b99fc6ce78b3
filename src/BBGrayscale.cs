using UnityEngine;

/**
 * Monobehaviour to help set a sprite to grayscale if it supports it.
 */
[RequireComponent(typeof(tk2dBaseSprite))]
public class BBGrayscale : MonoBehaviour
{
	[SerializeField]
	private string _grayscaleSuffix = "_Grayscale"; // The suffix appended to the default sprite name to check for grayscale version

	private tk2dBaseSprite _sprite; // This object's sprite
	private int _defaultSprite; // The current non-grayscale sprite
	private Color _defaultColor; // The current sprite's color

	private int _grayscaleSprite; // The grayscale sprite to switch to if it exists

	private bool _grayscaleEnabled; // Whether the sprite is currently grayscale

	/**
	 * Cache the sprite component and set basic booleans on Awake.
	 */
	void Awake()
	{
		_sprite = GetComponent<tk2dBaseSprite>();
		_grayscaleEnabled = false;
		_defaultSprite = -1;
	}

	/**
	 * Sets whether this sprite should use the grayscale version or not.
	 * 
	 * @param grayscaleEnabled Whether or not this sprite should render as grayscale
	 */
	public void SetGrayscale(bool grayscaleEnabled)
	{
		// The sprite is only re-cached while it is not grayscale; otherwise the grayscale id would
		// be stored as the default.
		if (!_grayscaleEnabled) Setup();

		if (_grayscaleEnabled != grayscaleEnabled)
		{
			_grayscaleEnabled = grayscaleEnabled;
			_sprite.SetSprite(grayscaleEnabled ? _grayscaleSprite : _defaultSprite);
			// The grayscale sprite is drawn with a white tint so its gray tones are not recolored;
			// the original tint comes back when grayscale is turned off.
			_sprite.color = grayscaleEnabled ? Color.white : _defaultColor;
		}
	}

	/**
	 * Caches the current sprite, its color and its grayscale counterpart whenever
	 * the current sprite has changed.
	 */
	private void Setup()
	{
		// Force the default sprite to be up to date
		if (_sprite.spriteId != _defaultSprite)
		{
			_defaultSprite = _sprite.spriteId;
			_defaultColor = _sprite.color;

			// Get the grayscale sprite for this sprite, the sprite to use and the default color to default to
			_grayscaleSprite = _sprite.GetSpriteIdByName(string.Format("{0}{1}", _sprite.GetCurrentSpriteDef().name, _grayscaleSuffix));
			// An id of 0 or below is treated as no grayscale version found, so the sprite keeps
			// showing its default.
			if (_grayscaleSprite <= 0)
			{
				// There is no grayscale sprite, so default to the default sprite
				_grayscaleSprite = _defaultSprite;
			}
		}
	}
}
