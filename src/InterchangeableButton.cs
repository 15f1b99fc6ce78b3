/*
 * A button that tells a short press from a long one and lets long presses drag it onto another
 * button of the same tag to swap places. onDown records the press time. Update polls that time
 * each frame and starts the drag once the hold passes startDragTime. onRelease either clicks or
 * ends the drag. A drop swaps the two buttons' parents, then both glide back to the local resting
 * position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(tk2dUIDragItem))]
public class InterchangeableButton : BasicButton
{
	/// <summary>
	/// StartDrag lasts a single frame: startDrag sets the state to Dragging right away.
	/// </summary>
	private enum State 
	{
		Iddle,
		StartDrag,
		Dragging
	}
	
	[SerializeField]
	private float startDragTime = 0.25f; 
	
	[SerializeField]
	private float smoothTime = 0.25f; 

	/// <summary>
	/// Zero means no press is in progress; checkCardState and onRelease rely on this.
	/// </summary>
	private float _clickStartTime;
	
	protected Vector3 _initialPosition;
	protected Vector3 _highlightPosition;

	private GameObject _collidingObject;

	private tk2dUIDragItem _dragController;

	private State _currentState;

	/******************************
	 * Unity Functions
	 ******************************/

	protected override void Start()
	{
		base.Start();

		// Both positions are local with x and y at zero, so the button always returns to its
		// parent's origin; they differ only in z.
		_initialPosition = new Vector3(0,0,-1);
		_highlightPosition = new Vector3(0,0,-30);

		_clickStartTime = 0;

		// OnTriggerEnter compares this tag, so only other interchangeable buttons become swap
		// partners.
		gameObject.tag = "InterchangeableButton";

		_dragController = gameObject.GetComponent<tk2dUIDragItem>();
		_dragController.enabled = false;
	}
	
	private void Update () 
	{
		// Because the state is recomputed from the press time every frame, it falls back to Idle
		// once _clickStartTime is reset to zero.
		_currentState = checkCardState();
		
		switch ( _currentState ) 
		{
		case State.StartDrag:
			startDrag();				
			break;
		case State.Dragging:
			break;
		}
	}

	private void OnTriggerEnter (Collider other) 
	{ 
		// A partner is recorded only while dragging, and only from a collider with the same tag.
		if( _currentState == State.Dragging && transform.tag == other.transform.tag )
		{
			_collidingObject = other.gameObject;
		}
	}

	private void OnTriggerExit(Collider other) 
	{
		// The partner is matched by name, so it is cleared by any collider that shares that name.
		if( _collidingObject != null && other.transform.name == _collidingObject.name )
		{
			_collidingObject = null;
		}
	}


	/******************************
	 * Callbacks
	 ******************************/

	protected override void onDown ()
	{
		if( _currentState != State.Dragging )
		{
			_clickStartTime = Time.time;
			_collidingObject = null;
		}
	}
	
	protected override void onRelease () 
	{
		// With the default 0.25 s, a release after 0.1 s is a click, while a release after 0.4 s
		// ends the drag.
		if( ( Time.time - _clickStartTime ) < startDragTime )
		{
			onClick();
		}
		else
		{
			endDrag();
		}

		_clickStartTime = 0;
	}

	protected override void onClick () 
	{
		transform.localPosition = _highlightPosition;
		if (_callbackTarget) 
			_callbackTarget.SendMessage ("onClick");
    }

	/******************************
	 * Custom Methods
	 ******************************/

	protected virtual void startDrag()
	{
		transform.localPosition = _highlightPosition;

		_currentState = State.Dragging;
		_dragController.enabled = true;
		_dragController.ButtonDown();
	}

	protected virtual void endDrag()
	{
		// Each button takes the other's parent. Both then glide to the same local position, so
		// each ends up in the other's former slot.
		if( _collidingObject != null && _collidingObject.name != name )
		{
			Transform parentAux = transform.parent;

			transform.parent = _collidingObject.transform.parent;
			_collidingObject.transform.parent = parentAux;

			// The partner must also carry InterchangeableButton, because it is sent back to its
			// rest position the same way.
			_collidingObject.gameObject.GetComponent<InterchangeableButton>().restartPosition();

			_collidingObject = null;

            if (_callbackTarget)
            {
                _callbackTarget.SendMessage("onSwitch");
            }
		}

		restartPosition();
	}
	
	private State checkCardState()
	{
		if( _clickStartTime != 0 && ( Time.time - _clickStartTime ) > startDragTime )
		{
			if( _currentState != State.Dragging )
			{
				return State.StartDrag;
			}

			return State.Dragging;
		}
		
		return State.Iddle;
	}

	private void changeScale(float scaleValue)
	{
      transform.localScale = new Vector3(scaleValue, scaleValue, 1f);
	}

	private void activateDrag(bool active)
	{
		_dragController.enabled = active;
	}

	/// <summary>
	/// Turns off both dragging and clicking until the glide back finishes.
	/// </summary>
	protected virtual void restartPosition()
	{
		_currentState = State.Dragging;
		activateDrag(false);
		activateButton (false);

		StartCoroutine(moveToBasePosition());
	}
	
	IEnumerator moveToBasePosition()
	{
		while (transform.localPosition != _initialPosition) 
		{
			// Example: from z -30 toward -1 with smoothTime 0.25, the first step lands at -22.75.
			// The loop ends once Unity's approximate Vector3 equality treats the two positions as
			// equal.
			transform.localPosition = Vector3.Lerp(transform.localPosition, _initialPosition, smoothTime);
			yield return new WaitForSeconds(0.0f);
		}
		
		_currentState = State.Iddle;
		// Clicking is turned back on only after the button reaches its rest position.
		activateButton(true);
		yield break;
	}
}
