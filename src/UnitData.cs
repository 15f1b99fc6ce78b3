/*
 * Holds one battle unit's stats in a UnitDataPack. Its properties send every filtered read, and
 * most writes, through a UnitDataFilterHandler attached in Awake. Getters read FilteredStats,
 * which is the handler's output pass over the raw pack, and then floor or clamp the result. The
 * public setters hand the new value to the handler's input pass and then raise view notifications.
 * SetDataModel must run after Awake, because it fills the raw pack from a UserCharacter and resets
 * the filters to a single Normalize filter. Buffs, death and revival work by adding, pushing or
 * removing filters rather than by editing the pack.
 */
using UnityEngine;
using System;
using UnitDataPackFilters;
using GameDataModel.Models;
using GameDataModel.EnumTypes;

public class UnitData : ObservableDataModel
{
	
	//-----Private Variables-----
	
	private UserCharacter _model;			// reference to the actual hero that should be in this unit
	private UnitDataPack myStats = new UnitDataPack(); //	 reference to this unit battle stats
	
	private GameSkillModel selectedSkill; //this is the equipped skill
	private GameSkillModel mainSkill; //this is the skill that get charged, the counter mactually refers to this skill	
	private GameSkillModel attackSkill; //this skill get used immediately if its not null
	/// <summary>
	/// The amount passed to the most recent ReceiveSkillCharge call made while a main skill exists.
	/// It is not necessarily the charge that was actually stored.
	/// </summary>
	private float lastSkillCharge;
	
	private StopWatch skillDelay = new StopWatch(); //this couter determines how long should be spend in between skills
	/// <summary>
	/// Counts UseSkillCharge calls and is never reset in this class.
	/// </summary>
	private int timesUsedSkill;
	
	public UnitDataFilterHandler filterHandler{ get; private set;}
	
	//-----Public Properties-----
	
	/// <summary>
	/// Pointer to the hero that is in this unit, yeah well kind of r-pointer, your cant set it or delete it
	/// </summary>
	public UserCharacter model{ get{return _model;}}
	
	//-----Functions-----
	
	protected override void Awake()
	{
		base.Awake();
		// Gets or adds the handler and gives it myStats as its reference pack. SetDataModel and
		// every filtered property rely on filterHandler being set here.
		filterHandler = gameObject.EnsureComponent<UnitDataFilterHandler>();
		filterHandler.ReferencePack = myStats;
	}
	
	public void SetDataModel(UserCharacter model)
	{
		_model = model;
		// These writes go straight into the raw pack, skipping filters and per-property
		// notifications; a single SetView is raised at the end instead. The concatenation turns
		// the Id into a string.
		myStats.unitId = "" + _model.characterDM.Id;
		
		myStats.unitClass = _model.characterDM.UnitClass;
		myStats.rarity = _model.characterDM.UnitRarity;
		
		myStats.maxHp = model.hp;
		myStats.currentHp = model.hp;
		
		myStats.currentPower = _model.power;
		myStats.currentSpeed = _model.speed;
	
		if(_model.characterDM.MainSkill != null)
		{
			mainSkill = _model.characterDM.MainSkill;
			myStats.maxSkillCharge = _model.characterDM.MainSkill.CounterMeter;
		}
		else
		{
			mainSkill = null;
			// With no main skill the maximum stays 1, so MaxSkillCharge and CurrentSkillCounter
			// stay defined. The CurrentSkillCharge setter ignores writes in this case, so the
			// charge stays 0.
			myStats.maxSkillCharge = 1.0f;
		}
		
		myStats.currentSkillCharge = 0.0f;
		
		if(_model.characterDM.AttackSkill != null)
		{
			attackSkill = _model.characterDM.AttackSkill;
		}
		else
		{
			attackSkill = null;
		}
		
		// Drops any buff or death filters left from a previous character, so the new one starts
		// with only Normalize.
		filterHandler.RemoveAllFilters();
		filterHandler.AddFilter(UnitDataPackFilters.FilterTypes.Normalize);
		
		notifyChange(DataModelNotificationType.SetView);
	}
	
	public void ForceUpdateView()
	{
		// Raises both notifications in this order without changing any stat.
		notifyChange(DataModelNotificationType.UpdateView);
		notifyChange(DataModelNotificationType.SetView);
	}
	
	public GameSkillModel SelectedSkill
	{
		get
		{
			return selectedSkill;
		}
		set
		{
			selectedSkill = value;
		}
	}
	
	public GameSkillModel MainSkill{ get { return mainSkill; } }
	public GameSkillModel AttackSkill{ get { return attackSkill; } }
	
	// returns the "real" data for this unit, doesnt check filters, use with caution
	// ideally this should just be used by the filters themselves
	public UnitDataPack OriginalStats{ get { return myStats; } }
	
	// returns a filtered data for this unit, as in the most accurate version of this unit
	public UnitDataPack FilteredStats{ get { return filterHandler != null ? filterHandler.ApplyOutputFilter() : myStats ; } }
	
	public BBPieceType RepresentativePiece{ get { return UnitConstants.ConvertUnitClassToBBPieceType(UnitClass); } }
	public int TimesUsedSkill {get{return timesUsedSkill;} }
	public StopWatch DelayBetweenSkills{ get{ return skillDelay;} }
	public float LastSkillCharge{get{return lastSkillCharge;}}

	//---- Buff Management ----//
	public void AddBuff(BaseFilter filter, bool removeTypeFirst = true)
	{
		// By default, existing filters of the same type are removed first, so a repeated buff
		// replaces the old one instead of stacking. Pass false to stack them.
		if (removeTypeFirst)
			filterHandler.RemoveAllFilters(filter.MyType);
		
		filterHandler.AddFilter(filter);
	}
	
	public bool RemoveBuff(BaseFilter filter)
	{
		return filterHandler.RemoveFilter(filter);
	}
	
	public void PushBuff(BaseFilter filter, bool removeTypeFirst = true)
	{
		if(removeTypeFirst)
			filterHandler.RemoveAllFilters(filter.MyType);
			
		filterHandler.PushFilter(filter);
	}
	
	public void ClearBuff(UnitDataPackFilters.FilterTypes filter)
	{
		filterHandler.RemoveAllFilters(filter);
	}
	
	public bool HasBuff(FilterTypes type){ return filterHandler.Contains(type); }
	//----
	
	public void KillMe()
	{
		// Resetting to Normalize first lets the zeroing writes below pass through Normalize's
		// clamps, unaltered by boost or curse filters. Setting CurrentSkillCharge to 0 has no
		// effect when there is no main skill.
		filterHandler.RemoveAllFilters();
		filterHandler.AddFilter(FilterTypes.Normalize);
		
		CurrentSkillCharge = 0;
		CurrentHP = 0;
		
		// DeadInput is pushed only after HP reaches 0, so the zero write above raises
		// HPMinLevelReached once. Afterwards DeadInput forces HP, power, speed, skill charge and
		// control writes to zero or false, and the CurrentHP setter skips HPMinLevelReached while
		// it is present.
		filterHandler.PushFilter(FilterTypes.DeadInput);
		filterHandler.AddFilter(FilterTypes.DeadOutput);
	}
	
	public void Revive()
	{
		// Removing every filter also drops buffs and both death filters. HP then goes from 0 to
		// MaxHP through Normalize, which raises HPMaxLevelReached.
		filterHandler.RemoveAllFilters();
		filterHandler.AddFilter(FilterTypes.Normalize);
		
		CurrentHP = MaxHP;
	}
	
	/// <summary>
	/// Maxs the skill.
	/// </summary>
	public void MaxSkill()
	{
		CurrentSkillCharge = MaxSkillCharge;
	}
	
	public float ReceiveSkillCharge(float charge)
	{
		if(mainSkill == null)
		{
			Log.WarningNoTrace(">>>UnitData.ReceiveSkillCharge:: No Main Skill");
			return 0;
		}
				
		// The return value is the requested charge, not the stored one. With max 10, charge 8 and
		// input 5, Normalize stores 10, but 5 is returned and kept in lastSkillCharge.
		lastSkillCharge = charge;
		CurrentSkillCharge += charge;
		
		return charge;
	}
	
	public void UseSkillCharge()
	{
		CurrentSkillCharge = 0;
		timesUsedSkill ++;
		
		// Stops the stopwatch that the CurrentSkillCharge setter starts when the charge becomes
		// full. The reset to 0 above raises SkillMinLevelReached unless the charge was already 0.
		skillDelay.Stop();
	}
	
	 public string ID
	{	
		get
		{	
			return myStats.unitId;
		}
		private set
		{
			if (myStats.unitId == value)
				return;
	
			myStats.unitId = value;
			
			notifyChange(DataModelNotificationType.UnitIdChange);
		}
	}
	
	 public CharacterRarity Rarity
	{	
		get
		{	
			return myStats.rarity;
		}
		private set
		{
			if (myStats.rarity == value)
				return;

			myStats.rarity = value;
			notifyChange(DataModelNotificationType.RarityChange);
		}
	}
	
	 public UnitConstants.UnitClass UnitClass
	{	
		get
		{	
			return myStats.unitClass;
		}
		private set
		{
			if (myStats.unitClass == value)
				return;
			
			myStats.unitClass = value;
			notifyChange(DataModelNotificationType.UnitClassChange);
		}
	}

	 public float MaxHP
	{	
		get
		{	
			// Floored at 1, so CurrentHPPercentage never divides by zero and the CurrentHP clamp
			// always has a valid range.
			return Mathf.Max(FilteredStats.maxHp,1);
		}
		set
		{
			if (FilteredStats.maxHp == value)
				return;
			
			filterHandler.ApplyInputFilter(UnitDataPack.PropertyName.MaxHP, value);
			notifyChange(DataModelNotificationType.SetView);
		}
	}
	
	 public float CurrentHP
	{	
		get
		{	
			return Mathf.Clamp(FilteredStats.currentHp,0,MaxHP);
		}
		set
		{
			if (FilteredStats.currentHp == value)
				return;
			
			// These early exits stop repeated notifications. A unit already at full HP that is
			// healed again, or already at 0 HP that is hit again, changes nothing and raises
			// nothing.
			if (CurrentHP >= MaxHP && value >= MaxHP)
				return;
			
			if (CurrentHP <= 0 && value <= 0)
				return;
			
			// The value is floored before filtering, so a write of 37.8 goes to the filters as 37.
			filterHandler.ApplyInputFilter(UnitDataPack.PropertyName.CurrentHP, Mathf.Floor(value));
							
			if(CurrentHP >= MaxHP)
				notifyChange(DataModelNotificationType.HPMaxLevelReached);
						
			// Skipped while DeadInput is installed, so a dead unit does not report reaching
			// minimum HP again on later writes.
			if(CurrentHP <= 0 && !filterHandler.Contains(FilterTypes.DeadInput))
				notifyChange(DataModelNotificationType.HPMinLevelReached);

			notifyChange();
		}
	}
	
	 public float CurrentHPPercentage
	{	
		get
		{	
			// Both values come from filtered stats, and MaxHP is at least 1; 50 of 200 gives 0.25.
			return CurrentHP / MaxHP;
		}
	}

	 public float CurrentPower
	{	
		get
		{	
			return Mathf.Max(1,FilteredStats.currentPower);
		}
		set
		{
			if (FilteredStats.currentPower == value)
				return;
			
			filterHandler.ApplyInputFilter(UnitDataPack.PropertyName.CurrentPower, value);
			
			notifyChange();
		}
	}
	
	 public float CurrentSpeed
	{	
		get
		{	
			return Mathf.Max(1,FilteredStats.currentSpeed);
		}
		set
		{
			if (FilteredStats.currentSpeed == value)
				return;
			
			filterHandler.ApplyInputFilter(UnitDataPack.PropertyName.CurrentSpeed, value);
			
			notifyChange();
		}
	}
	
	/// <summary>
	/// Becomes true once the charge reaches its maximum: with max 10 and charge 10, the counter is
	/// 0.
	/// </summary>
	public bool IsSkillReady{ get { return CurrentSkillCounter <= 0; } }
	
	public float MaxSkillCharge
	{	
		get
		{	
			return Mathf.Max(1,FilteredStats.maxSkillCharge);
		}
		set
		{
			if (FilteredStats.maxSkillCharge == value)
				return;
	
			filterHandler.ApplyInputFilter(UnitDataPack.PropertyName.MaxSkill, value);
	
			notifyChange(DataModelNotificationType.SetView);
		}
	}
	
	public float CurrentSkillCharge
	{	
		get
		{	
			return Mathf.Max(0,FilteredStats.currentSkillCharge);
		}
		set
		{
			// Units without a main skill never gain charge. With max 1 and charge 0 their counter
			// stays at 1, so IsSkillReady stays false.
			if (mainSkill == null)
				return;
			
			if (FilteredStats.currentSkillCharge == value)
				return;
			
			// Same guard as in CurrentHP: a full or empty charge that receives a write in the same
			// direction changes nothing and raises nothing.
			if (CurrentSkillCharge >= MaxSkillCharge && value >= MaxSkillCharge)
				return;
			
			if (CurrentSkillCharge <= 0 && value <= 0)
				return;
			
			filterHandler.ApplyInputFilter(UnitDataPack.PropertyName.CurrentSkill, value);
			
			// ReceiveSkillCharge is raised on every accepted write, including resets to 0. The
			// stopwatch is started each time a write leaves the charge full.
			notifyChange(DataModelNotificationType.ReceiveSkillCharge);
			if(CurrentSkillCharge >= MaxSkillCharge)
			{
				notifyChange(DataModelNotificationType.SkillMaxLevelReached);
				skillDelay.Start();
			}
			
			if(CurrentSkillCharge <= 0)
				notifyChange(DataModelNotificationType.SkillMinLevelReached);

			notifyChange();
		}
	}
	
	public float CurrentSkillCounter
	{	
		get
		{	
			return MaxSkillCharge - CurrentSkillCharge;
		}
	}
	
	public float CurrentDamageModifier
	{	
		get
		{	
			return FilteredStats.currentDamageModifier;
		}
		set
		{
			if (FilteredStats.currentDamageModifier == value)
				return;
	
			filterHandler.ApplyInputFilter(UnitDataPack.PropertyName.CurrentDamageModifier, value);
			
			notifyChange();
		}
	}
	
	//----Player Specific Modifiers-----
	public bool PlayerControl
	{
		get
		{
			return FilteredStats.playerControl;
		}
		set
		{
			if (FilteredStats.playerControl == value)
				return;
			
			// Uses the handler's bool overload; while DeadInput is installed the stored value is
			// forced to false.
			filterHandler.ApplyInputFilter(UnitDataPack.PropertyName.PlayerControl, value);
			
			notifyChange(DataModelNotificationType.UnitOwnerChange);
		}
	}
}
