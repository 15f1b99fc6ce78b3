/*
 * Queueable animation that tweens a tk2dCamera's ZoomFactor toward a target through a proxy
 * property. The camera and the target come from the inspector or from SetParameters, and
 * completion is reported through OnAnimationEnd.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;


public class CameraZoom : QueueableAnimation{
    [SerializeField]
    private tk2dCamera     _cameraReference;

    [SerializeField]
	private float          _targetZoom = 0.25f;	

    public static string CAMERA = "camera";
    public static string TARGET_ZOOM = "targetZoom";
    
	/// <summary>
	/// HOTween looks this property up by the string in StartAnimation, so renaming it breaks the
	/// zoom.
	/// </summary>
	public float ZoomFactor{
		get{return _cameraReference.ZoomFactor;}
		set{_cameraReference.ZoomFactor = value;}
	}
	
    public override void SetParameters (Dictionary<string, object> parameters){
        _cameraReference     = (tk2dCamera)parameters[CAMERA];
        _targetZoom          = (float)parameters[TARGET_ZOOM];
        _animationDuration   = (float)parameters[ANIMATION_DURATION];
	}
	
	public override void StartAnimation (){
		TweenParms _mytweenParams = new TweenParms();
		_mytweenParams.Prop("ZoomFactor", _targetZoom).OnComplete(OnAnimationEnd);
		HOTween.To(this, 2f, _mytweenParams);		
	}
}
