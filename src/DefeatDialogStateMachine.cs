/*
 * Concrete state machine binding the defeat-dialog state, data and type.
 */
using BridaFen.FiniteStateMachine.Simple;

public class DefeatDialogStateMachine : SimpleStateMachine<DefeatDialogState, DefeatDialogStateData, DefeatDialogStateType>
{
}
