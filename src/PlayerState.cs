/*
 * Base class for player states. Each state owns an optional transition animator and a controller
 * whose units it drives. Enter and exit run the matching animation and complete only in the
 * animation's callback. Subclasses override entering to run their own unit steps after
 * PlayEnterTransition.
 */
using System;
using BridaFen.FiniteStateMachine.Simple;
using UnityEngine;

public abstract class PlayerState : BaseSimpleState<PlayerState, PlayerStateType>
{
	[SerializeField]
	private BasePlayerController _controller;
	protected BasePlayerController controller {
		get { return _controller; }
	}
	
	[Serializable]
	public class EnterTransition : StateEnterTransition<PlayerState> {}
	[Serializable]
	public class ExitTransition : StateExitTransition<PlayerState> {}
	[Serializable]
	public class TransitionAnimator : StateTransitionAnimator<PlayerState, EnterTransition, ExitTransition> {}
	[SerializeField]
	private TransitionAnimator _transitionAnimator;
	
	/// <summary>
	/// The animator is initialized before the base setup, so it is ready before any state entry.
	/// </summary>
	protected override void InitializePrimitive(Action<Exception> callback)
	{
		// Transition animation setup before entering state (all states need it)
		if (_transitionAnimator != null)
		{
			_transitionAnimator.Initialize();
		}
	
		base.InitializePrimitive(callback);
	}
	
	protected override void EnterPrimitive(PlayerState from, Action<Exception> callback)
	{
		PlayEnterTransition(from, () => {
			if (callback != null) callback(null);
		});
	}
	
	/// <summary>
	/// Without an animator, the callback runs synchronously at once.
	/// </summary>
	protected void PlayEnterTransition(PlayerState from, Action callback = null)
	{
		if (_transitionAnimator != null)
			_transitionAnimator.PlayEnter(from, callback);
		else if (callback != null)
			callback();
	}
	
	protected override void ExitPrimitive(PlayerState to, Action<Exception> callback)
	{
		PlayExitTransition(to, () => {
			if (callback != null) callback(null);
		});
	}
	
	protected void PlayExitTransition(PlayerState to, Action callback = null)
	{
		if (_transitionAnimator != null)
			_transitionAnimator.PlayExit(to, callback);
		else if (callback != null)
			callback();
	}
}
