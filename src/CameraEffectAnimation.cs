/*
 * Queueable animation that tweens a FastBloom threshold to a target value. SetParameters reads the
 * bloom reference, the target and the duration from a dictionary keyed by the static names, and
 * must be called before StartAnimation. The tween drives the Treshhold proxy property by name and
 * reports completion through OnAnimationEnd.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class CameraEffectAnimation : QueueableAnimation{
    public static string    BLOOM_REFERENCE 		= "bloomReferemce";
	public static string    TRESHHOLD 		        = "treshold";
    
	public float Treshhold{
		get{return _fastBloomReference.threshhold;}
		set{_fastBloomReference.threshhold = value;
		}
	}
	
	private float _targetTreshold;
	private FastBloom _fastBloomReference;
	
    public override void SetParameters (Dictionary<string, object> parameters){
        _fastBloomReference     = (FastBloom)parameters[BLOOM_REFERENCE];
        _targetTreshold			= (float)parameters[TRESHHOLD];
        _animationDuration      = (float)parameters[ANIMATION_DURATION];
	}
	
	public override void StartAnimation (){
		TweenParms _mytweenParams = new TweenParms();
		_mytweenParams.Prop("Treshhold", _targetTreshold).OnComplete(OnAnimationEnd);
		HOTween.To(this, _animationDuration, _mytweenParams);
	}
}
