/*
 * A player-manager state whose entry hands its callback to the local player's wave transition. The
 * opponent is left alone, and exit uses the base default.
 */
using System;

public class PlayerManagerWaveTransitionState : PlayerManagerState
{
	public PlayerManagerWaveTransitionState() : base()
    {

	}

	public override PlayerManagerStateType type
	{
		get
		{
			return PlayerManagerStateType.WaveTransition;
		}
	}
	
	protected override void EnterPrimitive(PlayerManagerState from, Action<Exception> callback)
	{
		controller.player.GoToWaveTransition(callback);
	}
}
