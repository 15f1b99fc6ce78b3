/*
 * Inspector-configured settings for one dialog layer: its index, depth range, capacity and whether
 * it is the default layer.
 */
using UnityEngine;

public class DialogLayer : MonoBehaviour {
	[SerializeField]
	private int _index;
	public int index {
		get {
			return _index;
		}
	}
	
	[SerializeField]
	private float _minDepth;
	public float minDepth {
		get {
			return _minDepth;
		}
	}
	
	[SerializeField]
	private float _maxDepth;
	public float maxDepth {
		get {
			return _maxDepth;
		}
	}
	
	[SerializeField]
	private int _capacity;
	public int capacity {
		get {
			return _capacity;
		}
	}
	
	/// <summary>
	/// Splits the depth range evenly across capacity slots: min 0, max 10 and capacity 5 give 2.
	/// This is float division, so capacity 0 yields infinity or NaN rather than an exception.
	/// </summary>
	public float depthPadding {
		get {
			return (maxDepth - minDepth) / capacity;
		}
	}
	
	[SerializeField]
	private bool _defaultLayer;
	public bool defaultLayer {
		get {
			return _defaultLayer;
		}
	}
}
