/*
 * Drives a unit's skill icon. It binds to a UnitData model, sets the rarity sprites, the ready
 * icon and a class-tinted counter background, then moves a state machine among the hidden, rarity,
 * skill counter and skill ready states. The states read the model back through the model property,
 * and a separate controller plays caster animations.
 */
using UnityEngine;
using System.Collections.Generic;
using LinqTools;
using GameDataModel.EnumTypes;
using System;
using BridaFen.Animations.Player;
using BridaFen.Animations.Player.Base;
using GameDataModel.Models;

public class SkillViewController : BaseViewController
{
	[SerializeField]UnitData _unitModel;

	[SerializeField]Color _anyMatchColor;
	[SerializeField]List<UnitColorTriplete> colors;

	[SerializeField]tk2dBaseSprite _frame;
	[SerializeField]tk2dBaseSprite _rarityIcon;
	[SerializeField]tk2dBaseSprite _skillCounterBackground;
	
	[SerializeField]SkillViewReadyIconController _readyIcon;
	[SerializeField]BaseAnimatorPlayer _animationPlayer;
	[SerializeField]NewSkillAnimationController _casterAnimationController;
	[SerializeField]SkillViewStateMachine _stateMachine;
	
	public UnitData model {
		get { return _unitModel; }
	}
	
	protected override ObservableDataModel getDatamodel() {
		return _unitModel;
	}
	
	protected override void setDatamodel(ObservableDataModel datamodel) {
		_unitModel = (UnitData)datamodel;
	}

	/// <summary>
	/// The state machine is initialized first because SetView ends by asking it to go to the Rarity
	/// state.
	/// </summary>
	public void Initialize(Action<Exception> callback = null) {
		this._stateMachine.Initialize(callback);
		SetView();
	}
	
	public GameObject ReadyIcon {
		get { return this._readyIcon.gameObject; }
	}
	
	public override void SetView ()
	{
		// A rarity whose full name is "--" is logged as unknown. Otherwise a full name X yields
		// the sprites "Asset_Icon_Rarity_X" and "Asset_Icon_Rarity_X_Base".
		if (_unitModel.Rarity.FullName() != "--") {
			this._rarityIcon.SetSprite(string.Format("Asset_Icon_Rarity_{0}", _unitModel.Rarity.FullName()));
			this._frame.SetSprite(string.Format("Asset_Icon_Rarity_{0}_Base", _unitModel.Rarity.FullName()));
		} else {
			Log.WarningNoTrace(">>>SkillViewController.SetView:: Unknown Rarity [{0}]", _unitModel.Rarity);
		}
		
		_readyIcon.SetData(_unitModel);

		// The first triple whose class matches wins, and a class with no entry keeps white.
		Color iconColor = Color.white;
		for (int i = 0; i < this.colors.Count; i++) {
			if (this.colors[i].first == _unitModel.UnitClass) {
				iconColor = this.colors[i].second;
				break;
			}
		}

		this._skillCounterBackground.color = iconColor;

		this.GoToRarity();
	}
	
	/// <summary>
	/// UpdateView notifications change nothing here, because the counter state listens to the model
	/// itself.
	/// </summary>
	protected override void UpdateView ()
	{
	}
	
	protected override void onSpecialNotify (DataModelNotificationType type)
	{
	}
	
	/// <summary>
	/// Each GoTo method has a parameterless overload for the context menu and an overload that
	/// passes a callback to the state machine.
	/// </summary>
	[ContextMenu("Hide")]
	public void GoToHidden() {
		this.GoToHidden(null);
	}
	
	public void GoToHidden(Action<Exception> callback) {
		this._stateMachine.GoTo(SkillViewStateType.Hidden, callback);
	}
	
	[ContextMenu("FlipToRarity")]
	public void GoToRarity() {
		this.GoToRarity(null);
	}
	
	public void GoToRarity(Action<Exception> callback) {
		this._stateMachine.GoTo(SkillViewStateType.Rarity, callback);
	}
	
	[ContextMenu("FlipToSkillCounter")]
	public void GoToSkillCounter() {
		this.GoToSkillCounter(null);
	}
	
	
	public void GoToSkillCounter(Action<Exception> callback) {
		this._stateMachine.GoTo(SkillViewStateType.SkillCounter, callback);
	}
	
	[ContextMenu("FlipToSkillReady")]
	public void GoToSkillReady() {
		this.GoToSkillReady(null);
	}
	
	public void GoToSkillReady(Action<Exception> callback) {
		this._stateMachine.GoTo(SkillViewStateType.SkillReady, callback);
	}

	/// <summary>
	/// Without a caster animation controller the callback runs at once, so callers can chain work
	/// after it either way.
	/// </summary>
	public void PlayCasterAnimation(GameSkillModel skill, Action callback = null) {
		if (this._casterAnimationController != null) {
			this._casterAnimationController.PlayAnimation(_unitModel, skill, callback);
		} else {
			if (callback != null) {
				callback();
			}
		}
	}
}
