/*
 * Concrete state machine over the skill icon states, keyed by SkillViewStateType; it adds nothing
 * to its base.
 */
using BridaFen.FiniteStateMachine.Simple;

public class SkillViewStateMachine : SimpleStateMachine<SkillViewState, SkillViewStateType> 
{
}
