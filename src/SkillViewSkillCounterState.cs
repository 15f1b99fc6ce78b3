/*
 * Counter state of the skill icon. On entry it shows the skill counter rounded down, or "-" when
 * there is no main skill, and subscribes to the model once its enter transition ends. While it is
 * subscribed, every notification refreshes the text. A skill charge plays the charge clip unless
 * the skill is ready, and reaching the max level moves to the ready state.
 */
using System;
using BridaFen.Animations.Player.Base;
using UnityEngine;

public class SkillViewSkillCounterState : SkillViewState 
{
	[SerializeField]BaseAnimatorPlayer _animationPlayer;
	
	[SerializeField]tk2dTextMesh _skillCounterValue;

	[SerializeField]string _receiveSkillChargeAnimation;
	
	public override SkillViewStateType type {
		get { return SkillViewStateType.SkillCounter; }
	}

	protected override void EnterPrimitive (SkillViewState from, Action<Exception> callback)
	{
		if (this.controller.model.MainSkill == null) {
			this._skillCounterValue.text = "-";
		} else {
			// FloorToInt rounds down, so a counter of 3.7 shows "3".
			this._skillCounterValue.text = Mathf.FloorToInt(this.controller.model.CurrentSkillCounter).ToString();
		}		

		// Exit unsubscribes before its own transition, so updates arrive only between the end of
		// the enter transition and the start of the exit.
		this.PlayEnterTransition(from, () => {
			this.controller.model.Subscribe(OnNotification);
			if (callback != null) {
				callback(null);
			}
		});
	}

	protected override void ExitPrimitive (SkillViewState to, Action<Exception> callback)
	{
		this.controller.model.Unsubscribe(OnNotification);
		this.PlayExitTransition(to, () => {
			if (callback != null) {
				callback(null);
			}
		});
	}
	
	void OnNotification(DataModelNotificationType type) {
		if (this.controller.model.MainSkill == null) {
			this._skillCounterValue.text = "-";
		} else {
			this._skillCounterValue.text = Mathf.FloorToInt(this.controller.model.CurrentSkillCounter).ToString();			
		}
		
		switch(type) {			
		case DataModelNotificationType.ReceiveSkillCharge:
			if (!this.controller.model.IsSkillReady) {
				this.PlaySkillCharge();
			}
			break;
		case  DataModelNotificationType.SkillMaxLevelReached:
			this.controller.GoToSkillReady();
			break;
		}
	}
	
	void PlaySkillCharge(Action callback = null) {
		if (this._animationPlayer != null && !string.IsNullOrEmpty(this._receiveSkillChargeAnimation)) {
			this._animationPlayer.Play(this._receiveSkillChargeAnimation, false, callback);
		} else  {
			if (callback != null) {
				callback();
			}
		}
	}
}
