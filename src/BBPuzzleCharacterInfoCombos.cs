/*
 * Shows a unit's health, speed and power during a puzzle turn, each compared with the unit's base
 * value, then slides the panel horizontally to a configured x position. Initialization brings up
 * the three stat widgets with placeholder values, waits for them, and then runs the first update.
 * The update colours each stat green above and red below its base value, scales power by the combo
 * bonus and shows a defeated overlay when current HP is at or below zero. Finally it starts the
 * slide tween, whose completion calls the model's onAnimationComplete.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using Holoville.HOTween;

using GameDataModel;
using GameDataModel.Models;

public class BBPuzzleCharacterInfoCombos : AbstractViewController<BBPuzzleCharacterInfoCombos.DataModel> 
{
	[SerializeField] TweenParamsContainer _param;
	[SerializeField] BBInfoController _health;
	[SerializeField] BBInfoController _power;
	[SerializeField] BBInfoController _speed;
	/// <summary>
	/// Target local x for the slide; y and z keep their current values.
	/// </summary>
	[SerializeField] float _finalXPosition;
	[SerializeField] GameObject _defeatedContainer;
	
	public class DataModel : ViewModel
	{
		public UnitController unit;
		public int comboCount;
		public Action onAnimationComplete;
	}

	public static BBPuzzleCharacterInfoCombos.DataModel CreateDataModel(UnitController unit, int comboCount, Action onAnimationComplete)
	{
		return new BBPuzzleCharacterInfoCombos.DataModel(){
			unit = unit,
			comboCount = comboCount,
			onAnimationComplete = onAnimationComplete
		};
	}
	
	new public BBPuzzleCharacterInfoCombos.DataModel model { get { return (BBPuzzleCharacterInfoCombos.DataModel)base.model; } }
	
	#region Initialization
	
	protected override IEnumerator InitializePrimitive()
	{
		yield return StartCoroutine(base.InitializePrimitive());
		
		// The defeated overlay starts hidden and is only switched on by an update.
		_defeatedContainer.SetActive(false);
		
		var _healthDone = false;
		
		
		if(_health != null)
			_health.Initialize(BBInfoController.CreateDataModel(0), () => { AddView(_health); _healthDone = true; });
		else
			_healthDone = true;
		
		var _powerDone = false;
		
		if(_power != null)
			_power.Initialize(BBInfoController.CreateDataModel(0), () => { AddView(_power); _powerDone = true; });
		else
			_powerDone = true;
		
		var _speedDone = false;
		
		if(_speed != null)
			_speed.Initialize(BBInfoController.CreateDataModel(0), () => { AddView(_speed); _speedDone = true; });
		else
			_speedDone = true;
		
		
		while(!_healthDone || !_powerDone || !_speedDone)
			yield return null;
		
		var done = false;
		
		UpdateModel(c => { done = true; });
		
		while(!done)
			yield return null;
	}
	
	#endregion
	
	#region Methods
	
	public void UpdateModel(Action<BBPuzzleCharacterInfoCombos> callback=null)
	{
		StartCoroutine(UpdateModelCoroutine(callback));
	}
	
	IEnumerator UpdateModelCoroutine(Action<BBPuzzleCharacterInfoCombos> callback=null)
	{
		
		// Nothing here hides the overlay again, so once shown it stays visible for this view.
		if(_defeatedContainer != null &&  model.unit.model.CurrentHP <= 0)
		{
			_defeatedContainer.SetActive(true);
		}

		var healthDone = false;
		if(_health != null)
		{
			// value is the unit's MaxHP and versusValue the hp held one model level deeper, both
			// floored; equal values leave the text colour unchanged.
			_health.model.value = Mathf.FloorToInt(model.unit.model.MaxHP);
			_health.model.versusValue = Mathf.FloorToInt(model.unit.model.model.hp);

			if(_health.model.versusValue.HasValue && _health.model.value > _health.model.versusValue.Value)
			{
				_health.SetValueTextColor(Color.green);
			}
			else if(_health.model.versusValue.HasValue && _health.model.value < _health.model.versusValue.Value)
			{
				_health.SetValueTextColor(Color.red);
			}
			_health.UpdateModel(c => { healthDone = true; });
		}
		else
			healthDone = true;

		// The combo factor affects only power: CurrentPower 100 with a factor of 0.25 shows
		// floor(100 * 1.25) = 125, which turns green against a base power of 120.
		float comboFactor = GameDataModelController.PuzzleCombo.GetDamageBonusFactor(model.comboCount);

		var speedDone = false;
		if(_speed != null)
		{
			_speed.model.value = Mathf.FloorToInt(model.unit.model.CurrentSpeed);
			_speed.model.versusValue = Mathf.FloorToInt(model.unit.model.model.speed);
			if(_speed.model.versusValue.HasValue && _speed.model.value > _speed.model.versusValue.Value)
			{
				_speed.SetValueTextColor(Color.green);
			}
			else if(_speed.model.versusValue.HasValue && _speed.model.value < _speed.model.versusValue.Value)
			{
				_speed.SetValueTextColor(Color.red);
			}
			_speed.UpdateModel(c => { speedDone = true; });
		}
		else
			speedDone = true;
		
		var powerDone = false;
		if(_power != null)
		{
			_power.model.value = Mathf.FloorToInt(model.unit.model.CurrentPower*(1+comboFactor));
			_power.model.versusValue = Mathf.FloorToInt(model.unit.model.model.power);
			if(_power.model.versusValue.HasValue && _power.model.value > _power.model.versusValue.Value)
			{
				_power.SetValueTextColor(Color.green);
			}
			else if(_power.model.versusValue.HasValue && _power.model.value < _power.model.versusValue.Value)
			{
				_power.SetValueTextColor(Color.red);
			}
			_power.UpdateModel(c => { powerDone = true; });
		}
		else
			powerDone = true;
		
		while(!healthDone || !speedDone || !powerDone)
			yield return null;		
		
		// The update's callback fires as soon as the slide starts, not when it ends; only
		// onAnimationComplete waits for the tween.
		DoAnimate(c => {
			model.onAnimationComplete();
		});
		
		if(callback != null)
			callback(this);
	}
	/// <summary>
	/// Kept in a field so the tween's completion handler can reach it; a DoAnimate call without a
	/// callback reuses the last stored one.
	/// </summary>
	Action<BBPuzzleCharacterInfoCombos> callback;

	void DoAnimate(Action<BBPuzzleCharacterInfoCombos> callback = null) {
		if(callback != null) {
			this.callback = callback;
		}
		var param = new TweenParms();
		// _param supplies the remaining tween settings and the duration.
		param.Prop("localPosition", new Vector3(_finalXPosition, transform.localPosition.y, transform.localPosition.z));
		TweenParamsContainer.ApplyTo(param, _param);
		var tween = HOTween.To(transform, _param.duration, param);
		tween.ApplyCallback(CallbackType.OnComplete, OnCompleteCallback);
	}
	
	protected void OnCompleteCallback() {
		if(callback != null) {
			callback(this);
		}
	}

	#endregion
}
