using BridaFen.FiniteStateMachine.Simple;

/// <summary>
/// Holds the top-level battle states, keyed by battle state type, over the battle data.
/// </summary>
public class BattleStateMachine : SimpleStateMachine<BattleState, BattleDataModel, BattleStateType> { }
