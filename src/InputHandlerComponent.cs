/*
 * Turns pointer down, click and up calls into Unity SendMessage calls on a target transform, using
 * method names set in the inspector. Each handler returns false when the target is missing, the
 * component is disabled or its object is inactive, so the caller can treat the input as not
 * handled.
 */
using UnityEngine;

public class InputHandlerComponent : MonoBehaviour, IInputHandler {

	#region IInputHandler Variables

	public Collider inputCollider {
		get
		{
			return _collider;
		}
	}
	#endregion

	#region Unity Inspector Variables
	[SerializeField]
	private Transform _target;
	[SerializeField]
	private Collider _collider;

	[SerializeField]
	private string _downMessage;
	[SerializeField]
	private string _clickMessage;
	[SerializeField]
	private string _upMessage;
	#endregion

	#region Base Monobehaviour Functions
	/// <summary>
	/// Falls back to this object's own transform and collider when none is assigned.
	/// </summary>
	private void Awake() {
		if (_target == null) {
			_target = transform;
		}

		if (_collider == null) {
			_collider = this.collider;
		}
	}
	#endregion

	#region Event Handling
	public bool HandleDown(Vector3 position) {
		// The press is claimed when any of the three messages is set, even with no down message,
		// so a handler with only a click or up message still takes it.
		if (_target == null || !enabled || !this.gameObject.activeSelf || (string.IsNullOrEmpty (_downMessage) && string.IsNullOrEmpty (_clickMessage) && string.IsNullOrEmpty (_upMessage))) {
			return false;
		}

		if (! string.IsNullOrEmpty (_downMessage)) {
			_target.SendMessage(_downMessage);
		}
		return true;
	}

	public bool HandleClick(Vector3 position) 	{
		if (_target == null || !enabled || !this.gameObject.activeSelf || string.IsNullOrEmpty (_clickMessage)) {
			return false;
		}

		_target.SendMessage(_clickMessage);
		return true;
	}


	public bool HandleUp(Vector3 position) {
		if (_target == null || !enabled || !this.gameObject.activeSelf || string.IsNullOrEmpty (_upMessage)) {
			return false;
		}

		_target.SendMessage(_upMessage);
		return true;
	}
	#endregion
}
