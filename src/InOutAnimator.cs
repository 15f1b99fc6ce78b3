/*
 * Tweens a target between an "in" set and an "out" set of property values with HOTween. Subclasses
 * fill the two name-to-value dictionaries in Awake. AnimateIn and AnimateOut apply the shared
 * tween settings, add each property from their dictionary and start a tween whose completion runs
 * the stored callback.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public abstract class InOutAnimator : MonoBehaviour {
	
	[SerializeField]private TweenParamsContainer tParamsContainer;
	
	/// <summary>
	/// Keys are property names on the object returned by getTargetToAnimate, and values are the end
	/// values HOTween tweens toward.
	/// </summary>
	private Dictionary<string, object> propertiesIn = new Dictionary<string, object>();
	private Dictionary<string, object> propertiesOut = new Dictionary<string, object>();
	
	private Action callback;
	
	void Awake() {
		this.fillPropertiesIn(this.propertiesIn);
		this.fillPropertiesOut(this.propertiesOut);
	}
	
	/// <summary>
	/// Rebuilds both dictionaries, for example after end values are edited in the inspector.
	/// Clearing first matters because a fill that uses Add, as PositionInOutAnimator does, throws
	/// on an existing key.
	/// </summary>
	[ContextMenu("Reset Params")]
	protected void resetParams() {
		this.propertiesIn.Clear();
		this.propertiesOut.Clear();
		this.fillPropertiesIn(this.propertiesIn);
		this.fillPropertiesOut(this.propertiesOut);
	}
	
	/// <summary>
	/// Only one callback is kept, and a later call replaces it. It runs when either the in tween or
	/// the out tween completes.
	/// </summary>
	public void SetCallback(Action action) {
		this.callback = action;
	}
	
	[ContextMenu("Animate In")]
	public void AnimateIn() {
		this.beforeAnimateIn();
		
		TweenParms tweenParms = new TweenParms();
		TweenParamsContainer.ApplyTo(tweenParms, tParamsContainer);
		
		foreach (string prop in this.propertiesIn.Keys) {
			tweenParms.Prop(prop, this.propertiesIn[prop]);
		}
		
		HOTween.To(this.getTargetToAnimate(), tParamsContainer.duration, 
			tweenParms.OnComplete(this.onAnimationFinish));
	}
	
	[ContextMenu("Animate Out")]
	public void AnimateOut() {
		this.beforeAnimateOut();
		
		TweenParms tweenParms = new TweenParms();
		TweenParamsContainer.ApplyTo(tweenParms, tParamsContainer);
		
		foreach (string prop in this.propertiesOut.Keys) {
			tweenParms.Prop(prop, this.propertiesOut[prop]);
		}
		
		HOTween.To(this.getTargetToAnimate(), tParamsContainer.duration, 
			tweenParms.OnComplete(this.onAnimationFinish));
	}
	
	protected abstract object getTargetToAnimate();

	protected abstract void fillPropertiesIn(Dictionary<string, object> data);

	protected abstract void fillPropertiesOut(Dictionary<string, object> data);

	protected virtual void beforeAnimateIn() {}

	protected virtual void beforeAnimateOut() {}

	protected virtual void onAnimationFinish() {		
		if (this.callback != null) {
			this.callback();
		}	
	}
}
