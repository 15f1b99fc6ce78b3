/*
 * Base for the skill icon states. Each state holds its SkillViewController and an optional
 * transition animator, initializes that animator before the base state, and wraps enter and exit
 * in the animator's transitions. Without an animator a transition finishes at once, and callbacks
 * receive null to signal no error.
 */
using System;
using BridaFen.FiniteStateMachine.Simple;
using BridaFen.Animations.Player.Base;
using UnityEngine;

public abstract class SkillViewState : BaseSimpleState<SkillViewState, SkillViewStateType>
{
	/// <summary>
	/// Concrete subclasses of the generic types, so that Unity can serialize the animator and its
	/// transitions in the inspector.
	/// </summary>
	[Serializable]
	public class TransitionAnimator : StateTransitionAnimator<SkillViewState, SkillViewState.EnterTransition, SkillViewState.ExitTransition> 
	{
	}
	
	[Serializable]
	public class EnterTransition : StateEnterTransition<SkillViewState>
	{
	}
	
	[Serializable]
	public class ExitTransition : StateExitTransition<SkillViewState>
	{
	}

	[SerializeField]SkillViewController _controller;
	[SerializeField]SkillViewState.TransitionAnimator _transitionAnimator;
	
	protected SkillViewController controller {
		get { return this._controller; }
	}

	protected override void InitializePrimitive(Action<Exception> callback)
	{
		if (_transitionAnimator != null) {
			this._transitionAnimator.Initialize();
		}
		
		base.InitializePrimitive(callback);
	}

	protected override void EnterPrimitive (SkillViewState from, Action<Exception> callback)
	{
		this.PlayEnterTransition(from, () => {
			if (callback != null) {
				callback(null);
			}
		});
	}

	/// <summary>
	/// Subclasses that override EnterPrimitive or ExitPrimitive call these helpers directly, so
	/// they can add work around the transition.
	/// </summary>
	protected void PlayEnterTransition(SkillViewState from, Action callback = null) {
		if (this._transitionAnimator != null) {
			this._transitionAnimator.PlayEnter(from, callback);
		} else {
			if (callback != null) { callback(); }
		}
	}
	
	protected override void ExitPrimitive (SkillViewState to, Action<Exception> callback)
	{
		this.PlayExitTransition(to, () => {
			if (callback != null) {
				callback(null);
			}
		});
	}

	protected void PlayExitTransition(SkillViewState to, Action callback = null) {
		if (this._transitionAnimator != null) {
			this._transitionAnimator.PlayExit(to, callback);
		} else {
			if (callback != null) { callback(); }
		}
	}
}
