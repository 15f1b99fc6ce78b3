/*
 * Declares the state machine that runs PuzzleBattleState instances over a shared
 * PuzzleBattleDataModel.
 */
using BridaFen.FiniteStateMachine.Simple;

public class PuzzleBattleStateMachine : SimpleStateMachine<PuzzleBattleState, PuzzleBattleDataModel, PuzzleBattleStateType> {
};
