/*
 * Shows a spinner object while an optional task runs, and raises start and stop events. The given
 * enumerator is advanced once per frame by SpinCoroutine, and the spinner stops by itself when the
 * enumerator ends.
 */
using UnityEngine;
using System;
using System.Collections;

public class BBSpinner : MonoBehaviour {
	#region Events

	public event Action<BBSpinner> OnStartSpinning;
	public event Action<BBSpinner> OnStopSpinning;
	#endregion

	#region Variables

	private bool _spinning;
	private bool _coroutineRunning;

	[SerializeField]
	private GameObject _spinner;
	
	#endregion
	
	#region Public Methods
	
	public bool spinning {
		get {
			return _spinning;
		}
		// The spinner object is toggled only when the value actually changes.
		private set {
			if( _spinning != value ) {
				_spinning = value;
			
				if( _spinner != null ) {
					_spinner.SetActive(_spinning);
				}
			}
		}
	}
	#endregion

	#region Unity Methods

	private void Awake() {
		_spinning = false;
		_coroutineRunning = false;
		
		if( _spinner != null ) {
			_spinner.SetActive(false);
		}
	}
	#endregion
	
	#region Private Methods

	public void StartSpinning(IEnumerator coroutine = null) {
		// Starting again while a task runs cancels every coroutine on this behaviour and then
		// restarts.
		if( _coroutineRunning ) {
			Debug.LogWarning("Spinner was already spinning: stopping current task and starting the new one.", gameObject);
			StopAllCoroutines();
			spinning = false;
		}
		spinning = true;
		
		if( OnStartSpinning != null ) {
			OnStartSpinning(this);
		}
		
		if( coroutine != null ) {
			StartCoroutine(SpinCoroutine(coroutine));
		}
	}

	private IEnumerator SpinCoroutine(IEnumerator coroutine) {
		_coroutineRunning = true;
		
		// MoveNext is called directly and each step waits one frame. Values the task yields, such
		// as wait objects, are not awaited.
		while(coroutine.MoveNext()) {
			yield return null;
		}
		
		// Clearing the flag first lets the StopSpinning call below skip its force-stop warning.
		_coroutineRunning = false;
		
		StopSpinning();
	}

	public void StopSpinning() {
		if( _coroutineRunning ) {
			Debug.LogWarning("Force stopping the current task!", gameObject);
			StopAllCoroutines();
		}
		spinning = false;

		if( OnStopSpinning != null ) {
			OnStopSpinning(this);
		}
	}
	#endregion
}
