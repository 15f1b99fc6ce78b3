/*
 * Simple state machine over player states, keyed by PlayerStateType.
 */
using BridaFen.FiniteStateMachine.Simple;

public class PlayerStateMachine : SimpleStateMachine<PlayerState, PlayerStateType>
{
}
