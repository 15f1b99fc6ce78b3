/*
 * The generic simple state machine, bound to PlayerManagerState and PlayerManagerStateType, with
 * nothing added.
 */
using BridaFen.FiniteStateMachine.Simple;

public class PlayerManagerStateMachine : SimpleStateMachine<PlayerManagerState, PlayerManagerStateType>
{
	
}
