using BridaFen.FiniteStateMachine.Simple;

/// <summary>
/// Holds the round-resolving flow states, keyed by flow state type, over the battle data.
/// </summary>
public class BattleResolvingFlowStateMachine : SimpleStateMachine<BattleResolvingFlowState, BattleDataModel, BattleResolvingFlowStateType> { }
