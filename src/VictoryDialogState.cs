/*
 * Victory dialog states built on the simple state machine: entering and leaving each play the
 * serialized animator's enter or exit transition against the other state, then report success with
 * a null exception. Subclasses that override entry, as the shield step does, call
 * PlayEnterTransition themselves after their own work.
 */
using BridaFen.Common.Singleton;
using BridaFen.FiniteStateMachine.Simple;
using System;
using UnityEngine;

/// <summary>
/// Base for the victory dialog states; a transition animator is optional, and without one
/// transitions finish at once.
/// </summary>
public abstract class VictoryDialogState : BaseSimpleState<VictoryDialogState, VictoryDialogStateData, VictoryDialogStateType>
{
	[Serializable]
	public class EnterTransition : StateEnterTransition<VictoryDialogState>
	{
	}

	[Serializable]
	public class ExitTransition : StateExitTransition<VictoryDialogState>
	{
	}

	[Serializable]
	public class TransitionAnimator : StateTransitionAnimator<VictoryDialogState, VictoryDialogState.EnterTransition, VictoryDialogState.ExitTransition>
	{
	}

	/// <summary>
	/// The dialog's controller, through which states move on to other steps and wait on battle
	/// results.
	/// </summary>
	[SerializeField]
	private BBVictoryDialogController _controller;

	[SerializeField]
	private VictoryDialogState.TransitionAnimator _transitionAnimator;

	protected BBVictoryDialogController controller
	{
		get
		{
			return this._controller;
		}
	}

	protected override void InitializePrimitive(Action<Exception> callback)
	{
		// The animator is readied before the base initialization runs.
		if (this._transitionAnimator != null)
		{
			this._transitionAnimator.Initialize();
		}
		base.InitializePrimitive(callback);
	}

	protected override void EnterPrimitive(VictoryDialogState from, Action<Exception> callback)
	{
		// Entry never reports an error here: the callback gets null when the transition calls
		// back.
		this.PlayEnterTransition(from, delegate
		{
			if (callback != null)
			{
				callback(null);
			}
		});
	}

	protected void PlayEnterTransition(VictoryDialogState from, Action callback = null)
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

	protected override void ExitPrimitive(VictoryDialogState to, Action<Exception> callback)
	{
		this.PlayExitTransition(to, delegate
		{
			if (callback != null)
			{
				callback(null);
			}
		});
	}

	/// <summary>
	/// Works as PlayEnterTransition does, toward the state being entered next.
	/// </summary>
	protected void PlayExitTransition(VictoryDialogState to, Action callback = null)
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
