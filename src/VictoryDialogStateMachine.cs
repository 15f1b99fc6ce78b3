using BridaFen.FiniteStateMachine.Simple;

/// <summary>
/// Concrete machine type used to drive the victory dialog states.
/// </summary>
public class VictoryDialogStateMachine : SimpleStateMachine<VictoryDialogState, VictoryDialogStateData, VictoryDialogStateType>
{
}
