/*
 * Serves as the abstract base for defeat-dialog states in a simple finite state machine, holding
 * the owning dialog controller and an optional transition animator. Initialization sets up the
 * animator before the base initialization. Entering and exiting play the animator's enter or exit
 * transition relative to the other state. With no animator, the callbacks run at once and report
 * no error.
 */
using BridaFen.Common.Singleton;
using BridaFen.FiniteStateMachine.Simple;
using System;
using UnityEngine;

public abstract class DefeatDialogState : BaseSimpleState<DefeatDialogState, DefeatDialogStateData, DefeatDialogStateType>
{
	/// <summary>
	/// These non-generic subclasses bind the generic transition types to this state type so they
	/// can be used in serialized fields.
	/// </summary>
	[Serializable]
	public class EnterTransition : StateEnterTransition<DefeatDialogState>
	{
	}

	[Serializable]
	public class ExitTransition : StateExitTransition<DefeatDialogState>
	{
	}

	[Serializable]
	public class TransitionAnimator : StateTransitionAnimator<DefeatDialogState, DefeatDialogState.EnterTransition, DefeatDialogState.ExitTransition>
	{
	}

	[SerializeField]
	private BBDefeatDialogController _controller;

	[SerializeField]
	private DefeatDialogState.TransitionAnimator _transitionAnimator;

	protected BBDefeatDialogController controller
	{
		get
		{
			return this._controller;
		}
	}

	protected override void InitializePrimitive(Action<Exception> callback)
	{
		if (this._transitionAnimator != null)
		{
			this._transitionAnimator.Initialize();
		}
		base.InitializePrimitive(callback);
	}

	protected override void EnterPrimitive(DefeatDialogState from, Action<Exception> callback)
	{
		this.PlayEnterTransition(from, delegate
		{
			if (callback != null)
			{
				callback(null);
			}
		});
	}

	protected void PlayEnterTransition(DefeatDialogState from, Action callback = null)
	{
		if (this._transitionAnimator != null)
		{
			this._transitionAnimator.PlayEnter(from, callback);
		}
		else if (callback != null)
		{
			callback();
		}
	}

	protected override void ExitPrimitive(DefeatDialogState to, Action<Exception> callback)
	{
		this.PlayExitTransition(to, delegate
		{
			if (callback != null)
			{
				callback(null);
			}
		});
	}

	protected void PlayExitTransition(DefeatDialogState to, Action callback = null)
	{
		if (this._transitionAnimator != null)
		{
			this._transitionAnimator.PlayExit(to, callback);
		}
		else if (callback != null)
		{
			callback();
		}
	}
}
