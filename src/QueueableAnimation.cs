/*
 * Base for animations driven in three steps: settings through SetParameters or SetAnimTarget, a
 * completion Action through SetCallback, then StartAnimation. Subclasses call OnAnimationEnd when
 * finished, which runs that Action if one is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class QueueableAnimation : MonoBehaviour {

    public static string ANIMATION_DURATION = "animationDuration";

    [SerializeField]
    protected float _animationDuration = 2;
    
    protected GameObject _target;

    protected Action _cb;

	public virtual void SetParameters(Dictionary<string,object> parameters){

	}

	public virtual void SetAnimTarget(GameObject target){
		_target = target;
	}
	
	public virtual void SetCallback(Action cb){
		_cb = cb;
	}
	
	public virtual void StartAnimation(){}
	
	protected virtual void OnAnimationEnd(){
		if (_cb != null){
			_cb();
		}
	}
}
