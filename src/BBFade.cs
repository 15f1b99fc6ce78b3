using UnityEngine;
using System;

/**
 * Basic Monobehaviour to assist with alpha fading the sprite it is attached to.
 */
public class BBFade : MonoBehaviour
{
	[SerializeField]
	private tk2dBaseSprite _sprite = null; // The sprite to fade in and out

	[SerializeField]
	private float _startOpacity; // The opacity of the sprite at the beginning of the animation

	[SerializeField]
	private float _endOpacity = 0.0f; // The opacity of the sprite at the end of the animation

	[SerializeField]
	private AnimationCurve _animation = null; // The animation curve used to smooth the transition

	[SerializeField]
	private float _animationTime; // The amount of time the animation should take to complete

	private float _startTime = 0;

	private Action doneCallback;

	void Start()
	{
		// The start opacity is applied at Start, so a fade set up in the inspector begins as soon
		// as the object is live.
		_sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, _startOpacity);

		_startTime = Time.time;
	}

	void Update()
	{
		// Once the duration has elapsed, the end opacity is set exactly, the component disables
		// itself so Update stops, and the callback runs once; a fade it chains enables it again.
		if (Time.time - _startTime >= _animationTime)
		{
			_sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, _endOpacity);
			enabled = false;
			if (doneCallback != null) doneCallback();
			return;
		}
		
		// The curve is sampled at normalized time 0 to 1; with an animation time of 2 s and 0.5 s
		// elapsed it is evaluated at 0.25.
		float interpolator = _animation.Evaluate((Time.time - _startTime) / _animationTime);
		float opacity = interpolator * (_endOpacity - _startOpacity) + _startOpacity;
		_sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, opacity);
	}

	/**
	 * Animates the sprite to fade in over time.
	 * 
	 * @param callback An optional callback indicating when the fading is done.
	 */
	public void FadeIn(Action callback = null)
	{
		// Re-enabling the component restarts Update, which the end of the previous fade switched
		// off.
		enabled = true;
		_startTime = Time.time;
		_startOpacity = 0.0f;
		_endOpacity = 1.0f;
		doneCallback = callback;
	}

	/**
	 * Animates the sprite to fade out over time.
	 * 
	 * @param callback An optional callback indicating when the fading is done.
	 */
	public void FadeOut(Action callback = null)
	{
		enabled = true;
		_startTime = Time.time;
		_startOpacity = 1.0f;
		_endOpacity = 0.0f;
		doneCallback = callback;
	}
}
