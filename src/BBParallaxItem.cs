using UnityEngine;

/**
 * Simple component which moves its transform based on accelerometer input.
 */
public class BBParallaxItem : MonoBehaviour
{
	[SerializeField]
	private float _maxSpeed = 0.35f;
	[SerializeField]
	private Vector3 _sensivity = new Vector3(80, 20, 0);
	
	Vector3 _target = Vector3.zero;
	Vector3 _pivot = Vector3.zero;
	Vector3 _velocity = Vector3.zero;

	/**
	 * Stores the starting local position as the pivot to move around.
	 */
	void Start()
	{
		_pivot = transform.localPosition;
	}

	/**
	 * Each update, simply set the transform's position based upon the accelerometer.
	 */
	void Update()
	{
		// Tilt is scaled per axis around the starting position. With the default sensitivity, a
		// tilt of 0.5 on x moves the target 40 units.
		_target = _pivot + Vector3.Scale(Input.acceleration, _sensivity);
		// _maxSpeed is passed as SmoothDamp's smooth time in seconds, not as a maximum speed.
		transform.localPosition = Vector3.SmoothDamp(transform.localPosition, _target, ref _velocity, _maxSpeed);
	}
}
