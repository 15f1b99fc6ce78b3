/*
 * Presents one battle unit from its UnitData model and UnitController: HP bar, sprite, skill
 * trigger, bonus badges, damage text and shakes, reach and retreat animations, killing blows,
 * combos and a mid-wave reward overlay. Initialize must run first: it waits for the skill view,
 * four bonus views and the skill effect view to report ready, then links the model. Many Play
 * methods take a callback and invoke it at once when the animation or component they need is
 * missing. Model notifications reach onSpecialNotify through the base class.
 */
using System;
using LinqTools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameDataModel.Models;
using GameDataModel.EnumTypes;
using PredefinedHotween.OneShot;
using BridaFen.Animations.Player.Base;
using Tutorial;

public class UnitViewController : BaseViewController
{
	private UnitController _controller;
	
	[SerializeField]
	private UnitData observableData;
	
	[SerializeField]
	private RemoteSpriteLoader spriteLoader;
	
	[SerializeField]
	private SkillViewController _skillController;
	
	[SerializeField]
	private SimpleUIBar hpBar;
	
	[SerializeField]
	private ShakeHotweenAnimation frameShakeAnimator;
	
	[SerializeField]
	private ShakeHotweenAnimation characterShakeAnimator;
	
	[SerializeField]
	private SingleVFXController vfxController;
	
	[SerializeField]
	private GameObjectInstantiator rewardOverlay;
	
	[SerializeField]
	private GameObjectInstantiator shieldBar;
	
	[SerializeField]
	private GameObjectInstantiator skillTriggerPrefab;
	
	[SerializeField]
	private GameObjectInstantiator midWaveFlarePrefab;
	
	[SerializeField]
	private BaseAnimatorPlayer _animationPlayer;
	
	[SerializeField]
	private KillingBlowAnimationController _meleeKillingBlow;
	
	[SerializeField]
	private string[] _meleeReachAnimations;
	
	[SerializeField]
	private string[] _meleeRetreatAnimations;

	[System.Serializable]
	private class ShortReachAnimation
	{
		[SerializeField]
		public string name;
		[SerializeField]
		public int from;
		[SerializeField]
		public int to;
	}
	
	[SerializeField]
	private ShortReachAnimation[] _meleeShortReachAnimations;
	
	[SerializeField]
	private KillingBlowAnimationController _rangeKillingBlow;
	
	[SerializeField]
	private string[] _rangeReachAnimations;
	
	[SerializeField]
	private string[] _rangeRetreatAnimations;
	
	[SerializeField]
	private TextVFXController _damageFXController;
	
	[SerializeField]
	private UnitBonusController _damageBonus;
	
	[SerializeField]
	private UnitBonusController _speedBonus;
	
	[SerializeField]
	private UnitBonusController _powerBonus;
	
	[SerializeField]
	private UnitBonusController _healthBonus;
	
	[SerializeField]
	private GameObjectInstantiator _comboBonusFX;
	
	[SerializeField]
	private UnitSkillEffectManagerView _skillEffectManagerView;
	
	/// <summary>
	/// Delay passed to the combo FX in ShowComboAnimation; callers set it through ComboDelay.
	/// </summary>
	private float _comboDelay;
	
	public UnitSkillEffectManagerView skillEffectManagerView
	{
		get
		{
			return _skillEffectManagerView;
		}
	}
	
	protected override ObservableDataModel getDatamodel()
	{
		return this.observableData;
	}

    public UnitData Model
    {
        get { return observableData; }
    }
	
	public SingleVFXController VFXController
	{
		get { return vfxController; }
	}
	
	public SkillViewController skillController
	{
		get { return _skillController; }
	}
	
	public GameObjectInstantiator ShieldBar
	{
		get { return shieldBar; }
	}
	
	public bool HasReward
	{
		get { return _reward != null; }
	}
	
	public float ComboDelay
	{
		get { return _comboDelay; }
		set { _comboDelay = value; }
	}
	
	public void Initialize(UnitController controller, Action<Exception> callback = null)
	{
		StartCoroutine(InitializeCoroutine(controller, callback));
	}

	/// <summary>
	/// Starts all six child initializations without waiting on each, then polls once per frame
	/// until every completion flag is set; only the skill view reports an error, and that error or
	/// null goes to callback.
	/// </summary>
	public IEnumerator InitializeCoroutine(UnitController controller, Action<Exception> callback = null)
	{
		_controller = controller;
		
		var skillDone = false;
		Exception skillError = null;
		_skillController.Initialize((e) => { 
			skillError = e;
			skillDone = true;
		});
		
		var damageDone = false;
		_damageBonus.Initialize(UnitBonusController.CreateDataModel(), () => {
			damageDone = true;
		});
		
		var speedDone = false;
		_speedBonus.Initialize(UnitBonusController.CreateDataModel(), () => {
			speedDone = true;
		});
		
		var powerDone = false;
		_powerBonus.Initialize(UnitBonusController.CreateDataModel(), () => {
			powerDone = true;
		});
		
		var healthDone = false;
		_healthBonus.Initialize(UnitBonusController.CreateDataModel(), () => {
			healthDone = true;
		});
		
		var skillEffectManagerDone = false;
		_skillEffectManagerView.Initialize(UnitSkillEffectManagerView.CreateDataModel(_controller.effectManager), () => {
			skillEffectManagerDone = true;
		});
		
		// If any child never calls back, this loop never ends and callback is never invoked.
		while(!skillDone || !damageDone || !speedDone || !powerDone || !healthDone || !skillEffectManagerDone)
		{
			yield return null;
		}
		
		_skillController.LinkDataModel(observableData);
		
		if(callback != null) 
		{
			callback(skillError);
		}
	}
	
	/// <summary>
	/// Drops the onNotify subscription so the model stops calling into a destroyed view.
	/// </summary>
	private void OnDestroy()
	{
		if(observableData != null)
			observableData.Unsubscribe(onNotify);
	}
	
	protected override void setDatamodel(ObservableDataModel datamodel)
	{
		observableData = (UnitData)datamodel;
	}
	
	/// <summary>
	/// UnitIdChange rebuilds the whole view, HPMaxLevelReached calls PlayMaxHP, HPMinLevelReached
	/// is accepted without action and any other type is ignored.
	/// </summary>
	protected override void onSpecialNotify(DataModelNotificationType type)
	{
		switch(type)
		{
		case(DataModelNotificationType.UnitIdChange):
			SetView();
			break;
		case(DataModelNotificationType.HPMaxLevelReached):
			PlayMaxHP();
			break;
		case(DataModelNotificationType.HPMinLevelReached):
			break;
		}
	}
	
	/// <summary>
	/// An empty ID or an ID of "0" skips the sprite load and leaves the pedestal as it was; the
	/// rest of the view is rebuilt either way.
	/// </summary>
	public override void SetView()
	{
		// place prefab at sprite holder
		if(!String.IsNullOrEmpty(observableData.ID) && !this.observableData.ID.Equals("0"))
		{
			spriteLoader.LoadAsset(SpriteLoader.Type.Pedestal, observableData.ID);
		}

		_skillController.LinkDataModel(observableData);
		hpBar.SetValues(observableData.CurrentHP, observableData.MaxHP);

		// Resets the selection to the attack skill every time the view is rebuilt.
		observableData.SelectedSkill = observableData.AttackSkill;

		// The trigger is built only for a unit with a main skill when the instantiator allows it;
		// its enabled state starts from CanCast, and its selection callback forwards the chosen
		// skill to SelectSkill.
		if(observableData.MainSkill != null && skillTriggerPrefab.CanInstantiate())
		{
			_skillTrigger = skillTriggerPrefab.GetInstanceComponent<SkillTriggerController>();
			var dm = SkillTriggerController.CreateDataModel(_controller.model.UnitClass, _controller.model.MainSkill, _controller.CanCast(_controller.model.MainSkill), (s) => {
				_controller.SelectSkill(s);
			});
			_skillTrigger.Initialize(dm);
		}

		_skillEffectManagerView.Show();
	}
	
	protected override void UpdateView()
	{
		hpBar.UpdateCurrentValue(observableData.CurrentHP);
	}
	
	#region Rewards
	
	/// <summary>
	/// Stays null when SetView built no trigger, which ShowSkillTrigger and HideSkillTrigger check.
	/// </summary>
	private SkillTriggerController _skillTrigger;
	private BBRewardController _rewardController;
	private BBRewardController.DataModel rewardModel;
	/// <summary>
	/// HasReward depends only on this field; ClearReward nulls it but leaves _rewardController and
	/// the overlay instance as they are.
	/// </summary>
	private BaseReward _reward;
	
	
	
	public void ClearReward()
	{
		_reward = null;
	}
	
	/// <summary>
	/// The overlay is activated before its BBRewardController is looked up; if none is found, an
	/// error is logged but the reward stays set, so HasReward is still true.
	/// </summary>
	public void AddReward(BaseReward reward)
	{
		this._reward = reward;
		
		rewardOverlay.GetInstance().SetActive(true);
		this._rewardController = rewardOverlay.GetInstance().FindComponent<BBRewardController>();
		
		if (this._rewardController != null)
		{
			rewardModel = BBRewardController.CreateDataModel(reward);
			// Once the reward controller is initialized, the overlay animator takes its end and
			// middle colours from the controller's IconColor.
			this._rewardController.Initialize(rewardModel, c => { 
				var tween = rewardOverlay.GetInstance().GetComponent<tk2dRewardAnimator>();
				tween.SetEndColor(_rewardController.IconColor);
				tween.SetMiddleColor(_rewardController.IconColor);
			});
		} 
		else 
		{
			Debug.LogError("rewardController is null", this);
		}
	}
	
	/// <summary>
	/// Calls back synchronously with null; nothing here waits for an animation.
	/// </summary>
	protected void ShowRewardAnim(Action<Exception> callback)
	{
		if (this._controller.player != this._controller.player.playerManager.player) // if reward is not for user.
			this._controller.player.playerManager.player.pendingRewards.Add(this._reward);
		if (callback != null)
			callback(null);
	}

	/// <summary>
	/// Activates the flare and sends it from this unit's world position to the battle HUD items
	/// button; only when it finishes are the reward cleared, the items button activated and
	/// callback invoked.
	/// </summary>
	protected void FlyRewardToItemsAnim(Action<Exception> callback)
	{
		GameObject instance = this.midWaveFlarePrefab.GetInstance();
		instance.SetActive(true);
		
		Vector3 worldItemMarkerPos = this._controller.player.playerManager.controller.battleHud.ItemsButton.transform.position;
		instance.GetComponent<MidWaveRewardFX>().PlayDamage(
			TextVFXType.MidWaveReward,
			0,
			this.gameObject.transform.position,
			worldItemMarkerPos,
			() => {
            	this.ClearReward();
		 		this._controller.player.playerManager.controller.battleHud.ActivateItemsButton();
				if (callback != null)
					callback(null);
			},
			true);
	}
	
	public void PlayRewardFinish(Action<Exception> callback)
	{
		// Without a reward the callback runs at once; with one, it waits for the flare started by
		// FlyRewardToItemsAnim.
		if (this.HasReward)
		{
			Tutorial.TutorialMainController.RaiseUserAction(UserActionEventType.UAET_MidWaveRewardDrop);
			this.rewardOverlay.GetInstance().GetComponent<tk2dRewardAnimator>().TweenFrom();
			FlyRewardToItemsAnim(callback);

			// This check runs after FlyRewardToItemsAnim returns and relies on _rewardController
			// having been found by AddReward.
			if(_reward.type == BundleRewardType.ITEM)
			{
				var itemId = _rewardController.GetObjectID();
				var type = _rewardController.GetItemType(itemId);
				if(type == ItemType.GACHA_KEY)
				{
					Tutorial.TutorialMainController.RaiseUserAction(UserActionEventType.UAET_PlayerGachaKey);
				}
			}
		}
		else if (callback != null)
			callback(null);
	}
	
	/// <summary>
	/// With a reward, reactivates the overlay, tweens it in and shows the reward controller, then
	/// hands off to ShowRewardAnim, which calls back at once; without one, callback runs directly.
	/// </summary>
	public void PlayMinHp(Action<Exception> callback) 
	{
		if (this.HasReward)
		{
			this.rewardOverlay.GetInstance().SetActive(true);
			rewardOverlay.GetInstance().GetComponent<tk2dRewardAnimator>().TweenTo();
			if (this._rewardController != null)
				this._rewardController.Show(null, true);
			else 
			{
				Debug.LogError("rewardController is null", this);
			}
			ShowRewardAnim(callback);
		}
		else
			if (callback != null)
				callback(null);
	}

	/// <summary>
	/// Called from onSpecialNotify on HPMaxLevelReached; does nothing when no reward is held.
	/// </summary>
	public void PlayMaxHP()
	{
		if(HasReward)
			rewardOverlay.GetInstance().GetComponent<tk2dRewardAnimator>().TweenFrom();
	}
	#endregion
	
	public void PlaySkillEffectVfx(GameSkillEffectVfxModel vfx, Action<BaseDamageFX> callback = null)
	{
		StartCoroutine(PlaySkillEffectVfxCoroutine(vfx, callback));
	}
	
	/// <summary>
	/// A null vfx never yields, so the callback runs with a null effect before StartCoroutine
	/// returns; otherwise it waits vfx.Duration seconds after PlaySelf.
	/// </summary>
	private IEnumerator PlaySkillEffectVfxCoroutine(GameSkillEffectVfxModel vfx, Action<BaseDamageFX> callback = null)
	{
		BaseDamageFX effect = null;
		if(vfx != null)
		{
			effect = VFXController.PlaySelf(vfx.Id);
			yield return new WaitForSeconds(vfx.Duration);
		}
		
		if(callback != null)
		{
			callback(effect);
		}
	}
	
	public void ShowSkillTrigger()
	{
		if(_skillTrigger != null)
		{		
			// Refreshes the enabled state from CanCast before showing, since the answer can differ
			// from when SetView built the model.
			_skillTrigger.model.skillEnabled = _controller.CanCast(_skillTrigger.model.skill);
			_skillTrigger.UpdateModel();
			
			_skillTrigger.Show();
			
			observableData.SelectedSkill = observableData.AttackSkill;
			Tutorial.TutorialMainController.RaiseUserAction(Tutorial.UserActionEventType.UAET_PlayerCharacterSkillReady);
		}
	}
	
	public void HideSkillTrigger()
	{
		if(_skillTrigger != null)
		{
			_skillTrigger.Hide();
		}
	}

    public void PlayMeleeKillingBlow(UnitController attacker, float damage, RPSType damageType, Action callback = null)
    {
        PlayKillingBlow(_meleeKillingBlow, attacker, damage, damageType, callback);
    }
    
	public void PlayRangeKillingBlow(UnitController attacker, float damage, RPSType damageType, Action callback = null)
	{
	}

    /// <summary>
    /// With no controller assigned, logs a warning and runs callback at once; otherwise the
    /// controller receives both unit models, the damage, the type and the callback before Play.
    /// </summary>
    private void PlayKillingBlow(KillingBlowAnimationController killingBlow, UnitController attacker, float damage, RPSType damageType, Action callback = null)
    {
        if (killingBlow == null)
        {    
            Log.WarningNoTrace(">>>UnitViewController.UseKillingBlowAnimation:: Killing Blow not set");
            if(callback != null)
    			callback();
            return;
        }
        
        killingBlow.Setup(attacker.model, _controller.model, damage, damageType, callback);
        killingBlow.Play();
    }
	
	public void PlayMeleeReach(UnitController target, Action callback = null)
	{
		PlayAnimationAt(_meleeReachAnimations, target.index, callback);
	}

	public void PlayMeleeRetreat(UnitController target, Action callback = null)
	{
		PlayAnimationAt(_meleeRetreatAnimations, target.index, callback);
	}
	
	public void PlayRangeReach(UnitController target, Action callback = null)
	{
		PlayAnimationAt(_rangeReachAnimations, target.index, callback);
	}
	
	/// <summary>
	/// Picks the first short reach entry whose from and to match the two units' index values, such
	/// as from 0 and to 2.
	/// </summary>
	public void PlayMeleeReach(UnitController from, UnitController to, Action callback = null)
	{
		// A null array or no entry matching this from/to pair falls back to the callback path.
		var animation = _meleeShortReachAnimations != null ? Array.Find(_meleeShortReachAnimations, a => a.from == from.index && a.to == to.index) : null;
		if(_animationPlayer != null && animation != null && !String.IsNullOrEmpty(animation.name))
		{
			_animationPlayer.Play(animation.name, false, callback);
		}
		else
		{
			if(callback != null)
				callback();
		}
	}

	public void PlayRangeRetreat(UnitController target, Action callback = null)
	{
		PlayAnimationAt(_rangeRetreatAnimations, target.index, callback);
	}

	/// <summary>
	/// Plays the name at index when the player exists and the array has a non-empty entry there;
	/// with three names, index 3 falls back to running callback at once.
	/// </summary>
	private void PlayAnimationAt(string[] animations, int index, Action callback)
	{
		if(_animationPlayer != null && animations != null && animations.Length > index && !String.IsNullOrEmpty(animations[index]))
		{
			_animationPlayer.Play(animations[index], false, callback);
		}
		else
		{
			if(callback != null)
				callback();
		}
	}
	
	public void PlayDamage(
			float damage, 
			RPSType damageType, 
			GameSkillEffectVfxModel vfx = null,
			Action callback = null)
	{
		StartCoroutine(PlayDamageCoroutine(damage, damageType, vfx, callback));
	}
	
	private IEnumerator PlayDamageCoroutine(
			float damage, 
			RPSType damageType,
			GameSkillEffectVfxModel vfx = null,
			Action callback = null)
	{
		// Runs the vfx and the damage text with its shake side by side, polling each frame, and
		// calls back once both are done.
		var vfxDone = false;
		PlaySkillEffectVfx(vfx, (fx) => {
			vfxDone = true;
		});
		
		var rpsDone = false;
		// Stronger shakes the frame and None shakes the character, each waiting for its shake;
		// Weaker and any other value only show text and count as done immediately.
		switch(damageType)
		{
			case(RPSType.Stronger): _damageFXController.PlayDamage(TextVFXType.Skill_RPS_Stronger, damage);
				frameShakeAnimator.PlayShot(() => {
					rpsDone = true;
				});
				break;
			case(RPSType.Weaker): _damageFXController.PlayDamage(TextVFXType.Skill_RPS_Weaker, damage);
				rpsDone = true;
				break;
			case(RPSType.None): _damageFXController.PlayDamage(TextVFXType.Skill_Normal, damage);
				characterShakeAnimator.PlayShot(() => {
					rpsDone = true;
				});
				break;
			default: _damageFXController.PlayDamage(TextVFXType.None, damage);
				rpsDone = true;
				break;
		}
		
		while(!vfxDone || !rpsDone)
		{
			yield return null;
		}
		
		if(callback != null)
		{
			callback();
		}
	}
	
	/// <summary>
	/// Does nothing when the instantiator cannot instantiate; otherwise the FX is pointed at the
	/// sprite loader's GameObject before playing with _comboDelay.
	/// </summary>
	public void ShowComboAnimation(int combo)
	{
		if(_comboBonusFX.CanInstantiate())
		{
			var fx = _comboBonusFX.GetInstanceComponent<UnitComboBonusAnimationController>();
			fx.SetCharacterContainer(spriteLoader.gameObject);
			fx.PlayComboFX(combo, _comboDelay);
		}
	}
	
	/// <summary>
	/// Resets the same combo FX instance, setting the character container first as
	/// ShowComboAnimation does.
	/// </summary>
	public void HideComboAnimation()
	{
		if(_comboBonusFX.CanInstantiate())
		{
			var fx = _comboBonusFX.GetInstanceComponent<UnitComboBonusAnimationController>();
			fx.SetCharacterContainer(spriteLoader.gameObject);
			fx.Reset();
		}
	}
	
	/// <summary>
	/// Bonuses are floored before display: 2.9 shows as 2 and -0.5 as -1.
	/// </summary>
	public void ShowDamageBonus(float bonus, bool autohide, Action callback = null)
	{
		_damageBonus.ShowBonus(Mathf.FloorToInt(bonus), autohide, callback);
	}
	
	public void ShowSpeedBonus(float bonus, bool autohide, Action callback = null)
	{
		_speedBonus.ShowBonus(Mathf.FloorToInt(bonus), autohide, callback);
	}
	
	public void ShowPowerBonus(float bonus, bool autohide, Action callback = null)
	{
		_powerBonus.ShowBonus(Mathf.FloorToInt(bonus), autohide, callback);
	}
	
	public void ShowHealthBonus(float bonus, bool autohide, Action callback = null)
	{
		_healthBonus.ShowBonus(Mathf.FloorToInt(bonus), autohide, callback);
	}
	
	/// <summary>
	/// Queues every bonus view in the Shown state to hide and marks the others done at once, then
	/// polls each frame until all four report before calling back; as a coroutine it does nothing
	/// until the caller starts it.
	/// </summary>
	public IEnumerator HideBonuses(Action callback = null)
	{
		var dmgBonusDone = false;
		var spdBonusDone = false;
		var pwrBonusDone = false;
		var healthBonusDone = false;
		
		if(_damageBonus.state == ViewState.Shown)
		{
			_damageBonus.QueueToHide(() => {
				dmgBonusDone = true;
			});
		}
		else
		{
			dmgBonusDone = true;
		}
		
		if(_speedBonus.state == ViewState.Shown)
		{
			_speedBonus.QueueToHide(() => {
				spdBonusDone = true;
			});
		}
		else
		{
			spdBonusDone = true;
		}
		
		if(_powerBonus.state == ViewState.Shown)
		{
			_powerBonus.QueueToHide(() => {
				pwrBonusDone = true;
			});
		}
		else
		{
			pwrBonusDone = true;
		}

		if(_healthBonus.state == ViewState.Shown)
		{
			_healthBonus.QueueToHide(() => {
				healthBonusDone = true;
			});
		}
		else
		{
			healthBonusDone = true;
		}
		
		while(!dmgBonusDone || !spdBonusDone || !pwrBonusDone || !healthBonusDone)
		{
			yield return null;
		}
		
		if(callback != null)
		{
			callback();
		}
	}
}
