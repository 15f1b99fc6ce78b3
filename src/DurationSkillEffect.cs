/*
 * Counts action ticks against a turn limit from the model args, which defaults to one turn, and
 * marks itself expired at the end of a round once the count reaches the limit. Subclasses can read
 * and raise the protected counter.
 */
using GameDataModel;
using GameDataModel.Models;
using GameDataModel.EnumTypes;

using System;

using UnityEngine;

public class DurationSkillEffect : SkillEffect {
	private int _turns;
	protected int _turnCount;
	private bool _expired;

	public DurationSkillEffect(uint id, GameSkillEffectModel model, GameSkillModel skillModel, UnitController source, 
	                           UnitController target, float bonusFactor = 0, float randomFactor = 0):
		base(id, model, skillModel, source, target, bonusFactor, randomFactor) 
	{
		_turns = 1;
		if(model.JsonArgs.ContainsAndNotNull("turns")) {
			_turns = (int) model.JsonArgs["turns"];
		}

		_turnCount = 0;
		_expired = false;
	}

	private int remainingTurns { get { return _turns - _turnCount; } }

	public override bool stackable { get { return false; } } 

	public override bool expired { get { return _expired; } }

	protected override void BeginActionTickPrimitive(Action callback) {
		_turnCount ++;
		if(callback != null) callback();
	}
	
	protected override void EndRoundTickPrimitive(Action callback) {
		// Checked only at round end, so with turns 2 the effect stays active through the round in
		// which the second action tick happens.
		_expired = _turnCount >= _turns;
		if(callback != null) callback();
	}

	protected override int CompareToEquivalent(SkillEffect other) {
		var o = other as DurationSkillEffect;
		if(o == null) return base.CompareToEquivalent(other);

		// Sorts by turns left, then by id.
		var c = remainingTurns.CompareTo(o.remainingTurns);
		if(c != 0) return c;
		
		return id.CompareTo(o.id);
	}
}
