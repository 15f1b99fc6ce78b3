/*
 * Rarity state of the skill icon; it only reports its type and keeps the base transitions.
 */
using BridaFen.FiniteStateMachine.Simple;

public class SkillViewRarityState : SkillViewState
{
	public override SkillViewStateType type {
		get { return SkillViewStateType.Rarity; }
	}
}
