/*
 * Base for the player manager's states. It exposes the PlayerManager assigned in the inspector
 * and, by default, makes entry and exit succeed at once.
 */
using UnityEngine;
using System;

public abstract class PlayerManagerState : BridaFen.FiniteStateMachine.Simple.BaseSimpleState<PlayerManagerState, PlayerManagerStateType>
{
	[SerializeField]
	private PlayerManager _controller;

	protected PlayerManager controller
	{
		get
		{
			return _controller;
		}
	}
    
    /// <summary>
    /// Without an override, entry and exit call back immediately with a null error.
    /// </summary>
    protected override void EnterPrimitive(PlayerManagerState from, Action<Exception> callback)
	{
		if (callback != null)
		{
			callback(null);
		}
	}
    
    protected override void ExitPrimitive(PlayerManagerState to, Action<Exception> callback)
    {
		if (callback != null)
		{
			callback(null);
		}
    }
}
