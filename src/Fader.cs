/*
 * Queueable animation that tweens a tk2dSprite's color, through the SplitterColor property named
 * in the tween, toward alpha _targetAlpha over _animationDuration; Reset sets a zero-alpha color
 * directly without tweening.
 */
using UnityEngine;
using Holoville.HOTween;


public class Fader : QueueableAnimation{

    [SerializeField]
	private tk2dSprite 		_targetSprite;

    [SerializeField]
	private float          	_targetAlpha = 0.5f;	
	
	public void Reset(){
		SplitterColor = new Color(255,255,255,0);
	}
	
	public Color SplitterColor{
		get{return _targetSprite.color;}
		set{_targetSprite.color = value;}
	}
	
	public override void StartAnimation (){
		TweenParms _mytweenParams = new TweenParms();
		_mytweenParams.Prop("SplitterColor", new Color(255,255,255, _targetAlpha)).OnComplete(OnAnimationEnd);
		HOTween.To(this, _animationDuration, _mytweenParams);
	}
}
