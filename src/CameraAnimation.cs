/*
 * Queued camera move: StartAnimation tweens the camera's world position, its zoom and the splitter
 * sprite's colour together toward serialized targets over the base duration, and Reset puts the
 * local position, zoom and splitter back.
 */
using UnityEngine;
using Holoville.HOTween;
using System;

public class CameraAnimation : QueueableAnimation
{
	[SerializeField]
	private tk2dSprite _splitter;

	public static string CAMERA = "camera";
	public static string TARGET_POSITON = "targetPosition";
	public static string TARGET_ZOOM = "targetZoom";


	private Vector3 _initialPosition;
	[SerializeField]
	private tk2dCamera _cameraReference;
	[SerializeField]
	private float _targetZoom = 0.25f;
	[SerializeField]
	private float _targetAlpha = 0.5f;
	[SerializeField]
	private Vector3 _targetPosition = new Vector3(0, -1900, -10);

	#region LifeCycle
	
	void Start()
	{
		// Captured once here so Reset can return to the place the object had when the scene
		// started.
		_initialPosition = transform.localPosition;
	}
	
	#endregion

	#region Local Methods

	public void Reset()
	{
		transform.localPosition = _initialPosition;
		ZoomFactor = 1;
		SplitterColor = new Color(255,255,255,0);
	}

	public float ZoomFactor
	{
		set { _cameraReference.ZoomFactor = value; }
		get { return _cameraReference.ZoomFactor; }
	}

	public Color SplitterColor
	{
		set { 
			_splitter.color = value;
		}
		get { return _splitter.color; }
	}

	public Vector3 TargetPosition
	{
		set { _targetPosition = value; }
		get { return _targetPosition; }
	}

	public Vector3 Position{
		set {_cameraReference.transform.position = value; }
		get {return _cameraReference.transform.position; }
	}
	
	#endregion

	#region Public Methods

	public override void StartAnimation()
	{
		// HOTween finds Position, ZoomFactor and SplitterColor by name on this object, so those
		// strings must keep matching the property names.
		TweenParms tParams = new TweenParms();

		tParams.Prop("Position",TargetPosition);
		tParams.Prop("ZoomFactor",_targetZoom).OnComplete(OnAnimationEnd);
		tParams.Prop("SplitterColor", new Color(255,255,255,_targetAlpha));
		
		HOTween.To(this,_animationDuration,tParams);
	}

	/// <summary>
	/// The callback is handed to SetCallback before the tween starts, so it is in place before
	/// OnAnimationEnd can run.
	/// </summary>
	public void StartAnimWithDelayedCallback(Action cb){
		SetCallback(cb);
		StartAnimation();
	}
	#endregion
}
