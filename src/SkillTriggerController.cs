/*
 * Shows one skill button. The data model carries the class icon, the skill, an enabled flag and
 * the action to run, and UpdateModel copies them onto the icon sprite, name text and button. The
 * view fills itself once after base initialization; after the model changes, UpdateModel must be
 * called again. UseSkill passes the model's skill to the action and then reports the selection to
 * the tutorial.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BridaFen;
using BridaFen.Common.Singleton;
using GameDataModel;
using GameDataModel.Models;

public class SkillTriggerController : AbstractViewController<SkillTriggerController.DataModel>
{
	public class DataModel : ViewModel
	{
		public UnitConstants.UnitClass icon;
		public GameSkillModel skill;
		public bool skillEnabled;

		public Action<GameSkillModel> action;

	}

	public static SkillTriggerController.DataModel CreateDataModel(UnitConstants.UnitClass icon, GameSkillModel skill, bool skillEnabled, Action<GameSkillModel> action = null)
	{
		return new SkillTriggerController.DataModel{icon = icon, skill = skill, skillEnabled = skillEnabled, action = action};
	}
	
	public new SkillTriggerController.DataModel model
	{
		get { return base.model; }
		set { base.model = value; }
	}
	#region Inspector Variables

	[SerializeField]
	private tk2dSprite _classIcon;

	[SerializeField]
	private tk2dTextMesh _skillName;

	[SerializeField]
	private BBButton _skillButton;

	#endregion

	protected override IEnumerator InitializePrimitive()
	{
		yield return StartCoroutine(base.InitializePrimitive());
		UpdateModel();
	}

	public void UpdateModel()
	{
		
		// The sprite name is the fixed prefix followed by the class's full name.
		_classIcon.SetSprite(string.Format("Asset_Icon_Token_{0}",UnitConstants.FullName(model.icon)));

		if(model.skill != null)
		{
			_skillName.text = model.skill.Name;
		}
		else
		{
			_skillName.text = string.Empty;
		}

		SetButtonEnabled(_skillButton, model.skillEnabled);
	}

	void UseSkill()
	{
		if(model.action != null)
		{
			model.action(model.skill);	
		}

		// Raised whether or not an action is set.
		Tutorial.TutorialMainController.RaiseUserAction(Tutorial.UserActionEventType.UAET_PlayerCharacterSkillSelected);
	}

}
