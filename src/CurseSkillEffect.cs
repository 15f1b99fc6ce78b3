/*
 * Places a pair of curse filters on the target, one built from the "in" argument and one from the
 * "out" argument, and takes both off again on removal. Apply pushes the input filter and adds the
 * output filter before playing its FX. Remove uses those same two references, so apply must run
 * before remove.
 */
using GameDataModel;
using GameDataModel.Models;
using GameDataModel.EnumTypes;

using System;

using UnityEngine;

public class CurseSkillEffect : SkillEffect {
	private float _inMultiplier;
	private UnitDataPackFilters.CurseInputFilter _inFilter;

	private float _outMultiplier;
	private UnitDataPackFilters.CurseOutputFilter _outFilter;

	public CurseSkillEffect(uint id, GameSkillEffectModel model, GameSkillModel skillModel, UnitController source, 
	                        UnitController target, float bonusFactor = 0, float randomFactor = 0):
		base(id, model, skillModel, source, target, bonusFactor, randomFactor) 
	{
		// Both "in" and "out" are read without a presence check, so the model's args must supply
		// each.
		_inMultiplier = ArgToFloat(model.JsonArgs["in"]);
		_outMultiplier = ArgToFloat(model.JsonArgs["out"]);
	}

	public override bool stackable { get { return false; } }

	public override bool expired { get { return false; } } 

	protected override void ApplyPrimitive(MonoBehaviour context, Action callback) {
		_inFilter = new UnitDataPackFilters.CurseInputFilter(_inMultiplier);
		target.model.PushBuff(_inFilter, false);

		_outFilter = new UnitDataPackFilters.CurseOutputFilter(_outMultiplier);
		target.model.AddBuff(_outFilter, false);
		
		PlayApplyFX(fx => {if(callback != null) callback();});
	}

	protected override void RemovePrimitive(MonoBehaviour context, Action callback) {
		target.model.RemoveBuff(_inFilter);
		target.model.RemoveBuff(_outFilter);

		PlayRemoveFX(fx => {if(callback != null) callback();});
	}

	protected override int CompareToEquivalent(SkillEffect other) {
		var o = other as CurseSkillEffect;
		if(o == null) return base.CompareToEquivalent(other);

		// A tie on the in multiplier falls through to the out multiplier and then to id.
		var c = _inMultiplier.CompareTo(o._inMultiplier);
		if(c != 0) return c;

		c = _outMultiplier.CompareTo(o._outMultiplier);
		if(c != 0) return c;

		return id.CompareTo(o.id);
	}
}
