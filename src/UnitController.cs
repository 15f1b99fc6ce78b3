/*
 * Drives one unit in battle by coordinating its data model, view, state machine, skill effect
 * manager and shield manager. Initialize must run first: it stores the owning player and index,
 * hands this controller to the shield and effect managers, subscribes to model notifications and
 * waits for the view and state machine to finish their own initialization. Model notifications are
 * turned into unit events and re-raised through the notifier, with HP reaching its minimum also
 * moving the unit to the dead state. Most actions start coroutines that wait on a view or manager
 * callback and then report through an optional Action<Exception>, passing null on success. Damage
 * can be previewed with CheckDamage and CheckKill without changing HP, or applied with
 * ApplyDamage.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using GameDataModel;
using GameDataModel.Models;
using GameDataModel.EnumTypes;
using LinqTools;

public class UnitController : MonoBehaviour
{
	/// <summary>
	/// Serialized unit data; every stat read, HP change and the model notifications handled below
	/// go through it.
	/// </summary>
	[SerializeField]
	protected UnitData _model;
	[SerializeField]
	protected UnitViewController _view;
	/// <summary>
	/// Notifier behind Subscribe, Unsubscribe and sendEvent.
	/// </summary>
	[SerializeField]
	private UnitCBC _notifier;
	[SerializeField]
	protected UnitStateMachine _stateMachine;
	[SerializeField]
	private UnitSkillEffectManager _effectManager;

	/// <summary>
	/// Single notification object created in InitializeCoroutine and reused for every event with
	/// only its type changed, so a listener holding the reference sees later types too, and no
	/// event can be sent before initialization.
	/// </summary>
	private UnitNotificationData _notificationData;
	[SerializeField]
	private UnitShieldManager _shieldManager;
	
	/// <summary>
	/// Fixed order of damage types; CheckDamage and GetTotalDamage use its index as the slot in
	/// their per-type arrays, so Poison damage always lands in slot 2.
	/// </summary>
	private static readonly DamageType[] _allDamageTypes = 
	{
		DamageType.Normal,
		DamageType.Piercing,
		DamageType.Poison,
	};
	
	public BasePlayerController player { get; private set; }
	public int index { get; private set; }
	
	public UnitData model { get { return _model; } }
	public UnitViewController view { get { return _view; } }
    public UnitStateMachine state { get { return _stateMachine; } }
	public UnitSkillEffectManager effectManager { get { return _effectManager; } }
	public UnitDataFilterHandler filterHandler { get { return model.filterHandler; } }
	
	/// <summary>
	/// Each status flag is true while at least one effect of that type is active in the effect
	/// manager; the flags are computed on every read, not cached.
	/// </summary>
	public bool stunned { get { return _effectManager.ActiveCount(SkillEffectType.Stun) > 0; } }
	public bool shielded { get { return _effectManager.ActiveCount(SkillEffectType.Shield) > 0; } }
	public bool poisoned { get { return _effectManager.ActiveCount(SkillEffectType.Poison) > 0; } }
	public bool cursed { get { return _effectManager.ActiveCount(SkillEffectType.Curse) > 0; } }
	public bool manaDrained { get { return _effectManager.ActiveCount(SkillEffectType.ManaDrain) > 0; } }

	public bool rooted { get { return _effectManager.ActiveCount(SkillEffectType.Root) > 0; } }
	public bool blinded { get { return _effectManager.ActiveCount(SkillEffectType.Blind) > 0; } }
	public bool cannotUseAttack { get { return _effectManager.ActiveCount(SkillEffectType.NoAttack) > 0; } }
	public bool cannotUseSkill { get { return _effectManager.ActiveCount(SkillEffectType.NoSkill) > 0; } }

	/// <summary>
	/// Returns false if any blocking rule holds, otherwise true. Only the model's attack and main
	/// skills can be cast; blind blocks ranged skills and root blocks melee skills whichever slot
	/// they are in; the main skill also needs the model to report it ready and no mana drain;
	/// skills aimed at targets other than the caster fail once the caster is treated as alone.
	/// </summary>
	public bool CanCast (GameSkillModel skill) {
		if ((skill != model.AttackSkill && skill != model.MainSkill) // not the attack or main skill
		    || (skill.SkillReachType == SkillReachType.Range && blinded) // I'm blinded and trying to range attack
		    || (skill.SkillReachType == SkillReachType.Melee && rooted) //  I'm rooted and trying to melee attack
		    || (skill == model.AttackSkill && cannotUseAttack) // able to attack but melee attack is blocked
		    || (skill == model.MainSkill && cannotUseSkill) // able to use skill but skill is blocked
		    || (skill == model.MainSkill && (manaDrained || !model.IsSkillReady)) // cannot cast any skill when mana is drained or not ready, jump to attack skill
		    || ((skill.SkillReachTargetType == TargetType.OneButCaster || skill.SkillReachTargetType == TargetType.AllButCaster) && AllMyFriendsAreDead()) // only caster remaining
		    ) {
			return false;
		}
		return true;
	}
	
	private bool AllMyFriendsAreDead ()
	{
		// A remaining-unit count of one or less is treated as the caster being the only unit left.
		if (player.remainingUnits.Count () <= 1) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// The callback fires only after the view and state machine report back, which may be several
	/// frames later.
	/// </summary>
	public void Initialize (BasePlayerController player, int index, Action<Exception> callback = null)
	{
		StartCoroutine(InitializeCoroutine(player, index, callback));
	}
	
	private IEnumerator InitializeCoroutine (BasePlayerController player, int index, Action<Exception> callback = null)
	{
		// Player and index are set before the managers are handed this controller.
		this.player = player;
		this.index = index;
		
		// Shield manager then effect manager are initialized synchronously, before the view and
		// state machine start.
		_shieldManager.Initialize (this);
		_effectManager.Initialize (this);
	
		//instantiate notification data
		_notificationData = new UnitNotificationData () { 
			data = _model, 
			sender = this 
		};

		// listen to unit notifications
		_model.Subscribe(onUnitNotification);
		
		// communicate to intializing view
		bool viewDone = false;
		// View and state machine initialize concurrently; each lambda records its error and marks
		// itself done, and a missing component counts as already done.
		Exception viewError = null;
		if (_view != null) {
			_view.Initialize(this, (e) => {
				if (e != null) {
					viewError = e;
				}
				viewDone = true;
			});					
		} else {
			viewDone = true;
		}

		// communicate to intializing state machine
		bool stateMachineDone = false;
		Exception stateMachineError = null;
		if (_stateMachine != null) {
			_stateMachine.Initialize((e) => {
				if (e != null) {
					stateMachineError = e;
				}
				stateMachineDone = true;
			});
		} else {
			stateMachineDone = true;
		}

		// wait for callbacks
		while (!viewDone || !stateMachineDone) {
			yield return null;
		}
		
		// return exception
		if (viewError != null) {
			if (callback != null) {
				callback(viewError);
			}
			yield break;
		}
		if (stateMachineError != null) {
			if (callback != null) {
				callback(stateMachineError);
			}
			yield break;
		}

		// return success
		if (callback != null) {
			callback(null);
		}
		yield break;
		
	}

	public void Subscribe(Action<UnitNotificationData> action)
	{
		_notifier.Subscribe(action);
	}

	public void Unsubscribe(Action<UnitNotificationData> action)
	{
		_notifier.Unsubscribe(action);
	}

	/// <summary>
	/// Translates model notification types into unit events; types not listed are ignored.
	/// </summary>
	private void onUnitNotification (DataModelNotificationType type)
	{
		switch (type)
		{
		case DataModelNotificationType.HPMinLevelReached:
			// The dead state is requested before UnitDead is raised, so listeners receive the
			// event after the transition has been started.
			GoToDead();
			sendEvent (UnitNotificationType.UnitDead);
			break;

		case DataModelNotificationType.HPMaxLevelReached:
			sendEvent (UnitNotificationType.UnitAlive);
			break;

		case DataModelNotificationType.SetView:
			sendEvent (UnitNotificationType.UnitSet);
			break;

		case DataModelNotificationType.SkillMaxLevelReached:
			sendEvent (UnitNotificationType.SkillMax);
			break;
		}
	}
	
	/// <summary>
	/// Overwrites the type on the shared notification object and raises it; this relies on
	/// InitializeCoroutine having created that object.
	/// </summary>
	protected void sendEvent (UnitNotificationType type)
	{
		_notificationData.type = type;
		_notifier.RaiseEvent(_notificationData);
	}
	
	public void Target()
	{
		sendEvent (UnitNotificationType.UnitTargeted);
	}
	
	/// <summary>
	/// Stores the skill on the model before raising SkillSelected, so listeners can read the choice
	/// from the model.
	/// </summary>
	public void SelectSkill (GameSkillModel skill)
	{
		_model.SelectedSkill = skill;
		sendEvent (UnitNotificationType.SkillSelected);
	}

	public void CastSkill (GameSkillModel skillModel, Action<Exception> callback = null)
	{
		StartCoroutine(CastSkillCoroutine(skillModel, callback));
	}	

	/// <summary>
	/// Only the main skill passes; any other skill reports an exception with no sound or animation.
	/// CanCast is not rechecked here, so readiness and status effects are not enforced by this
	/// method.
	/// </summary>
	private IEnumerator CastSkillCoroutine (GameSkillModel skillModel, Action<Exception> callback)
	{
		// we can only cast from main skill
		if (skillModel != model.MainSkill) {
			if (callback != null) {
				callback(new Exception("Can't cast this skill!"));
			}
			yield break;
		}
		
		bool casterAnimationDone = false;
		// The tap sound starts at once, alongside the caster animation; success is reported only
		// when the animation callback fires.
		AudioController.PlaySFX (SFXClipType.CharacterSkillTap);
		view.skillController.PlayCasterAnimation(skillModel, () => {
			casterAnimationDone = true;
		});
		
		// wait for animation
		while (!casterAnimationDone) {
			yield return null;
		}

		// return success
		if (callback != null) {
			callback(null);
		}
		yield break;	
	}
	
	/// <summary>
	/// This and the other reach and retreat helpers forward to the matching view animation and
	/// report null when it finishes; none of them has an error path.
	/// </summary>
	public void MeleeReachTarget (GameSkillModel skill, UnitController target, Action<Exception> callback = null)
	{
		view.PlayMeleeReach(target, () => 
		{
			if (callback != null) {
				callback(null);
			}
		});
	}
	
	public void MeleeReachTarget (GameSkillModel skill, UnitController from, UnitController to, Action<Exception> callback = null)
	{	
		view.PlayMeleeReach(from, to, () => 
		{
			if (callback != null) {
				callback(null);
			}
		});
	}
	
	public void RangeReachTarget (GameSkillModel skill, UnitController target, Action<Exception> callback = null)
	{
		view.PlayRangeReach(target, () => 
		{
			if (callback != null) {
				callback(null);
			}
		});

	}

	public void RetreatMelee (GameSkillModel skill, UnitController target, Action<Exception> callback = null)
	{
		view.PlayMeleeRetreat(target, () => 
		{
			if (callback != null) {
				callback(null);
			}
		});
	}

	public void RetreatRange (GameSkillModel skill, UnitController target, Action<Exception> callback = null)
	{
		view.PlayRangeRetreat(target, () => 
		{
			if (callback != null) {
				callback(null);
			}
		});
	}
	
	public void ReceiveSkill (UnitController source, GameSkillModel skill, IEnumerable<SkillEffect> effects, Action<Exception> callback = null)
	{
		StartCoroutine(ReceiveSkillCoroutine(source, skill, effects, callback));
	}
	
	/// <summary>
	/// Effects are added one at a time: each AddSkillEffectCoroutine is awaited before the next
	/// starts, and HP is checked before each one. With three effects, if HP is 0 or less when the
	/// second is reached, the second and third are skipped. A non-empty list always ends with the
	/// LastSkillEffectPause wait, even if every effect was skipped; an empty list reports success
	/// at once.
	/// </summary>
	private IEnumerator ReceiveSkillCoroutine (UnitController source, GameSkillModel skill, IEnumerable<SkillEffect> effects, Action<Exception> callback)
	{
		if (effects.Count () > 0) {
			// add all effects while the unit is alive
			// all the coroutines should count how many are complete through the doneCount
			int count = 0; 
			int doneCount = 0; 
			foreach (var effect in effects) {
				if (model.CurrentHP > 0){
					count++;
					yield return StartCoroutine(AddSkillEffectCoroutine(effect, () => {
						doneCount++;
					}));
				}
			}
			
			// wait until all coroutines are done
			while (doneCount < count) {
				yield return null;
			}
			
			yield return new WaitForSeconds (GameDataModelController.Constant.LastSkillEffectPause);
		}

		// return success
		if (callback != null) {
			callback(null);
		}
		yield break;
	}
	
	private void AddSkillEffect (SkillEffect effect, Action callback = null)
	{
		StartCoroutine(AddSkillEffectCoroutine(effect, callback));
	}

	/// <summary>
	/// Wraps the effect manager's callback-based Add in a coroutine so callers can yield on it; the
	/// optional callback runs after the manager confirms.
	/// </summary>
	private IEnumerator AddSkillEffectCoroutine (SkillEffect effect, Action callback)
	{
		bool done = false;
		
		_effectManager.Add(effect, () =>
		{
			done = true;
		});
		
		// wait until the effect is added
		while (!done) {
			yield return null;
		}
		
		if (callback != null) {
			callback();
		}
		yield break;
	}

	
	public void ReceiveKillingBlow (UnitController source, GameSkillModel skill, IEnumerable<SkillEffect> effects, Action<Exception> callback = null)
	{
		StartCoroutine(ReceiveKillingBlowCoroutine(source, skill, effects, callback));
	}
	
	/// <summary>
	/// Damage is only previewed through CheckDamage to feed the animation along with the class
	/// advantage type of source against this unit; HP is not reduced here, and the unit is killed
	/// through model.KillMe only after the killing blow animation ends.
	/// </summary>
	private IEnumerator ReceiveKillingBlowCoroutine (UnitController source, GameSkillModel skill, IEnumerable<SkillEffect> effects, Action<Exception> callback)
	{
		var totalDamage = CheckDamage(effects);
		var rps = GameDataModelController.ClassAdvantage.GetRPSType(source.model.UnitClass, model.UnitClass);
		
		bool done = false;
		view.PlayMeleeKillingBlow(source, totalDamage, rps, 
		                          () => {
			done = true;
		});
		while (!done) {
			yield return null;
		}
		
		model.KillMe();
		
		// return success
		if (callback != null) {
			callback(null);
		}
		yield break;
		
	}
	
	
	
	public void ShowComboBonus (int  comboCount)
	{
		view.ShowComboAnimation (comboCount);
	}


	
	/// <summary>
	/// The combo factor scales the unit's current power: a factor of 0.5 with power 40 shows a
	/// bonus of 20.
	/// </summary>
	public void ShowDamageStatComboBonus (int comboCount, bool autohide, Action<Exception> callback = null)
	{
		var comboFactor = GameDataModelController.PuzzleCombo.GetDamageBonusFactor(comboCount);
		
		ShowDamageStatBonus (comboFactor * this.model.CurrentPower, autohide, callback);
		
	}

	public void ShowDamageStatBonus (float bonus, bool autohide,  Action<Exception> callback = null)
	{
		StartCoroutine(ShowDamageStatBonusCoroutine(bonus,autohide,  callback));
	}
	
	private IEnumerator ShowDamageStatBonusCoroutine (float bonus, bool autohide,  Action<Exception> callback)
	{
		bool damageDone = false;

		view.ShowDamageBonus (bonus, autohide, () => {
			damageDone = true;
		});
		
		while (!damageDone) {
			yield return null;
		}

		// return success
		if (callback != null) {
			callback(null);
		}
		yield break;
	}
	
	
	
	/// <summary>
	/// Same as the damage variant but scales current speed instead of power.
	/// </summary>
	public void ShowSpeedStatComboBonus (int comboCount, bool autohide,Action<Exception> callback = null)
	{
		var comboFactor = GameDataModelController.PuzzleCombo.GetSpeedBonusFactor(comboCount);
		
		ShowSpeedStatBonus (model.CurrentSpeed * comboFactor,autohide, callback);
	}

	public void ShowSpeedStatBonus (float bonus, bool autohide,Action<Exception> callback = null)
	{
		StartCoroutine(ShowSpeedStatBonusCoroutine(bonus,autohide,  callback));
	}
	
	/// <summary>
	/// Unlike the other stat bonus coroutines, this one also hides the combo animation once the
	/// speed bonus has finished.
	/// </summary>
	private IEnumerator ShowSpeedStatBonusCoroutine (float bonus,bool autohide,  Action<Exception> callback)
	{

		
		bool speedDone = false;
		view.ShowSpeedBonus (bonus, autohide, () => {
			speedDone = true;
		});
		
		
		// wait for stats
		while (!speedDone) {
			yield return null;
		}

		// hide the combo text
		view.HideComboAnimation ();

		// return success
		if (callback != null) {
			callback(null);
		}
		yield break;
	}
	
	
	
	
	
	public void ShowPowerStatBonus (float bonus, bool autohide, Action<Exception> callback = null)
	{
		StartCoroutine(ShowPowerStatBonusCoroutine(bonus, autohide, callback));
	}
	
	private IEnumerator ShowPowerStatBonusCoroutine (float bonus, bool autohide, Action<Exception> callback)
	{


		bool powerDone = false;
		view.ShowPowerBonus (bonus, autohide, () => {
			powerDone = true;
		});
		
		// wait for stats
		while (!powerDone) {
			yield return null;
		}

		
		// return success
		if (callback != null) {
			callback(null);
		}
		yield break;
	}

	public void ShowHealthStatBonus (float bonus, bool autohide, Action<Exception> callback = null)
	{
		StartCoroutine(ShowHealthStatBonusCoroutine(bonus, autohide, callback));
	}
	
	private IEnumerator ShowHealthStatBonusCoroutine (float bonus, bool autohide, Action<Exception> callback)
	{

		bool healthDone = false;
		view.ShowHealthBonus (bonus, autohide, () => {
			healthDone = true;
		});
		
		// wait for stats
		while (!healthDone) {
			yield return null;
		}


		// return success
		if (callback != null) {
			callback(null);
		}
		yield break;
	}
	
	public void HideBonuses (Action<Exception> callback = null)
	{
		StartCoroutine(HideBonusesCoroutine(callback));
	}
	
	/// <summary>
	/// view.HideBonuses returns an IEnumerator, so it runs as its own coroutine and its completion
	/// is tracked through the callback flag.
	/// </summary>
	private IEnumerator HideBonusesCoroutine (Action<Exception> callback)
	{
		// wait for hiding bonus elements
		bool hideBonusesDone = false;
		StartCoroutine(view.HideBonuses( () => {
			hideBonusesDone = true;
		}));		
		while (!hideBonusesDone) {
			yield return null;
		}
		
		// return success
		if (callback != null) {
			callback(null);
		}
		yield break;
	}


	
	/// <summary>
	/// Effect clearing and the action and round tick methods below delegate directly to the effect
	/// manager, which invokes the callbacks.
	/// </summary>
	public void ClearSkillEffects (Action callback = null)
	{
		_effectManager.Clear(callback);
	}
	
	public void ClearExpiredSkillEffects (Action callback = null)
	{
		_effectManager.ClearExpired(callback);
	}

	
	public void BeginActionTick (Action callback = null)
	{
		_effectManager.BeginActionTick(callback);
	}
	
	public void EndActionTick (Action callback = null)
	{
		_effectManager.EndActionTick(callback);
	}

	public void BeginRoundTick (Action callback)
	{
		_effectManager.BeginRoundTick(callback);
	}
	
	public void EndRoundTick (Action callback)
	{
		_effectManager.EndRoundTick(callback);
	}
	
	
	/// <summary>
	/// Shields reduce the raw damage first, then HP drops by the reduced amount. While the unit
	/// survives the view shows the HP actually lost; once HP is 0 or less it shows the full reduced
	/// damage, so 30 HP against 50 reduced damage shows 50. Returns the HP after the change.
	/// </summary>
	public float ApplyDamage (float damage, DamageType type = DamageType.Normal, RPSType rpsType = RPSType.None, GameSkillEffectVfxModel targetFX = null, Action callback = null)
	{
		var redutedDamage = _shieldManager.ApplyDamage(damage, type);
		
		var defenderHP = model.CurrentHP;
		model.CurrentHP -= redutedDamage;	
		var hpLoss = defenderHP - model.CurrentHP;
		
		view.PlayDamage(model.CurrentHP > 0 ? hpLoss : redutedDamage, rpsType, targetFX, callback);
		
		// return final hp
		return model.CurrentHP;
	}
	
	/// <summary>
	/// Adds straight to the model's HP with no shield or view step and returns the new value.
	/// </summary>
	public float Heal (float hp)
	{
		model.CurrentHP += hp;
		return model.CurrentHP;		
	}	
	
	public float CheckDamage (SkillEffect effect)
	{
		return CheckDamage(new SkillEffect[] { effect });
	}
	/// <summary>
	/// Builds one total per damage type in _allDamageTypes order, passes the array and types to the
	/// shield manager, then sums it; HP is never changed. Effects dealing 10 Normal and 5 Poison
	/// give {10, 0, 5} before the shield step.
	/// </summary>
	public float CheckDamage (IEnumerable<SkillEffect> effects)
	{
		var dmgArray = new float[_allDamageTypes.Length];
		
		GetTotalDamage(effects, dmgArray);
		
		_shieldManager.CheckDamage(dmgArray, _allDamageTypes);
		
		return dmgArray.Sum();
	}

	public bool CheckKill (SkillEffect effect)
	{
		return CheckKill(new SkillEffect[] { effect });
	}
	
	/// <summary>
	/// A kill is predicted when predicted damage is at least current HP: 20 HP against 20 damage
	/// counts as a kill.
	/// </summary>
	public bool CheckKill (IEnumerable<SkillEffect> effects)
	{
		// floats actual values becuase checking damage does not affect actual hp
		return (model.CurrentHP <= CheckDamage (effects));
	}
	
	private static void GetTotalDamage (SkillEffect effect, float[] values)
	{
		GetTotalDamage(new SkillEffect[] { effect }, values);
	}
	
	/// <summary>
	/// Effects that are not DamageSkillEffect add nothing; the sequence is enumerated once per
	/// damage type, three times in all, so it must be re-enumerable.
	/// </summary>
	private static void GetTotalDamage (IEnumerable<SkillEffect> effects, float[] values)
	{
		for (int i = 0; i < _allDamageTypes.Length; ++i)
		{
			var type = _allDamageTypes[i];
			float totalDmg = 0;
			foreach (var skillEffect in effects)
			{
				var dmgEffect = skillEffect as DamageSkillEffect;
				
				if (dmgEffect != null)
				{
					totalDmg += dmgEffect.GetTotalDamage(type);
				}
			}
			values[i] = totalDmg;
		}
	}

	
	
	/// <summary>
	/// All shield overloads end in the manager call with a type list; this one shields against
	/// Normal damage only.
	/// </summary>
	public IUnitShieldReference AddShield (float life, Action<IUnitShieldReference> shieldExpireAction = null)
	{
		return AddShield(life, DamageType.Normal, shieldExpireAction);
	}
	
	public IUnitShieldReference AddShield (float life, DamageType type, Action<IUnitShieldReference> shieldExpireAction = null)
	{
		return AddShield(life, new [] { type }, shieldExpireAction);
	}
	
	public IUnitShieldReference AddShield (float life, IEnumerable<DamageType> types, Action<IUnitShieldReference> shieldExpireAction = null)
	{
		return _shieldManager.AddShield(life, types, shieldExpireAction);
	}
	
	public bool RemoveShield (IUnitShieldReference shield)
	{
		return _shieldManager.RemoveShield(shield);
	}
		
		
	/// <summary>
	/// Every GoTo method asks the state machine for the transition and passes the callback through
	/// for completion or failure.
	/// </summary>
	public void GoToIntro (Action<Exception> callback = null)
	{
		_stateMachine.GoTo(UnitStateType.Intro, callback);
	}
	
	public void GoToPuzzle (Action<Exception> callback = null)
	{
		_stateMachine.GoTo(UnitStateType.Puzzle, callback);
	}
	
	public void GoToBattle (Action<Exception> callback = null)
	{
		_stateMachine.GoTo(UnitStateType.Battle, callback);
	}
	
	public void GoToDead (Action<Exception> callback = null)
	{
		_stateMachine.GoTo(UnitStateType.Dead, callback);
	}
	
	public void GoToWaveTransition (Action<Exception> callback = null)
	{
		_stateMachine.GoTo(UnitStateType.WaveTransition, callback);
	}
}
