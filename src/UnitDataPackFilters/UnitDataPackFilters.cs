/*
 * Defines the filters that sit between a unit's stored stats and the code that reads or writes
 * them. For input, BaseFilter takes each write as a property name and value and dispatches it to
 * one virtual method per property. An override may change the value and store it into the pack,
 * while the defaults return the value without storing it. Output filters take a pack and return
 * the pack that callers should see: either the same pack or a reused working copy with one stat
 * adjusted. Normalize does plain storing and clamping, the dead filters pin a unit at zero, and
 * the curse and boost filters scale damage, HP, power or speed.
 */
using System;
using UnityEngine;

namespace UnitDataPackFilters
{
	public abstract class BaseFilter
	{
		protected float currentLife;
		protected float maxLife;
		
		protected UnitDataFilterHandler myHandler;												//pointer to the handler
		public abstract FilterTypes MyType{ get; } 												//defines what type this filter is 
		
		public void SetFilterHandlerReference(UnitDataFilterHandler handler) {myHandler = handler;}
	
		//---Function to handle the inputs ----
		public float ApplyInputFilter(UnitDataPack pack, UnitDataPack.PropertyName name, float value)
		{
			// Float properties are dispatched here. PlayerControl is the only bool property and
			// uses the other overload, so any unmatched name logs an error and yields 0.
			switch(name)
			{
				case UnitDataPack.PropertyName.MaxHP:				return ApplyInputFilter_MaxHP(pack, value);
				case UnitDataPack.PropertyName.CurrentHP:			return ApplyInputFilter_CurrentHP(pack, value);
				case UnitDataPack.PropertyName.MaxSkill:			return ApplyInputFilter_MaxSkill(pack, value);
				case UnitDataPack.PropertyName.CurrentSkill:		return ApplyInputFilter_CurrentSkill(pack, value);
				case UnitDataPack.PropertyName.CurrentPower:		return ApplyInputFilter_CurrentPower(pack, value);
				case UnitDataPack.PropertyName.CurrentSpeed:		return ApplyInputFilter_CurrentSpeed(pack, value);
				case UnitDataPack.PropertyName.CurrentDamageModifier:	return ApplyInputFilter_CurrentDamageMultiplier(pack, value);
				default: Log.Error(">>>BaseFilter.ApplyInputFilter:: Type Miss Match function signature " + name);	return 0;
			}
			
		}
		
		public bool ApplyInputFilter(UnitDataPack pack, UnitDataPack.PropertyName name, bool value)
		{
			switch(name)
			{
				case UnitDataPack.PropertyName.PlayerControl:		return ApplyInputFilter_PlayerControl(pack, value);
				default: Log.Error(">>>BaseFilter.ApplyInputFilter:: Type Miss Match function signature " + name);	return false;
			}
		}
		
		/// <summary>
		/// These defaults return the value without touching the pack. A filter that overrides none
		/// of them therefore leaves stored stats unchanged on writes.
		/// </summary>
		protected virtual float ApplyInputFilter_MaxHP(UnitDataPack pack, float value) 				{return value;}
		protected virtual float ApplyInputFilter_CurrentHP(UnitDataPack pack, float value) 			{return value;}
		protected virtual float ApplyInputFilter_MaxSkill(UnitDataPack pack, float value) 			{return value;}
		protected virtual float ApplyInputFilter_CurrentSkill(UnitDataPack pack, float value)		{return value;}
		protected virtual float ApplyInputFilter_CurrentPower(UnitDataPack pack, float value)		{return value;}
		protected virtual float ApplyInputFilter_CurrentSpeed(UnitDataPack pack, float value)		{return value;}
		protected virtual float ApplyInputFilter_CurrentDamageMultiplier(UnitDataPack pack, float value)			{return value;}		
		protected virtual bool ApplyInputFilter_PlayerControl(UnitDataPack pack, bool value)		{return value;}
		
		//---Function to handle the output ----
		public virtual UnitDataPack ApplyOutputFilter(UnitDataPack pack) {return pack;}
	}
	
	/// <summary>
	/// Stores each written value into the pack, with clamps. It has no override for the
	/// damage-multiplier input, so this filter does not store that property.
	/// </summary>
	public class NormalizeFilter : BaseFilter
	{
		public override FilterTypes MyType{ get { return FilterTypes.Normalize;} } 
		
		//---Function to handle the output ----
		public override UnitDataPack ApplyOutputFilter(UnitDataPack pack) {return pack;}
		
		//---Function to handle the inputs ----
		protected override float ApplyInputFilter_MaxHP(UnitDataPack pack, float value)
		{
			pack.maxHp = value;
			return pack.maxHp;
		}
		
		protected override float ApplyInputFilter_CurrentHP(UnitDataPack pack, float value)
		{
			// Clamped against the stored maxHp: with maxHp 100, a write of 130 stores 100 and a
			// write of -5 stores 0.
			pack.currentHp = Mathf.Clamp(value,0,pack.maxHp);
			return pack.currentHp;
		}
		
		protected override float ApplyInputFilter_MaxSkill(UnitDataPack pack, float value)
		{
			pack.maxSkillCharge = value;
			return pack.maxSkillCharge;
		}
		
		protected override float ApplyInputFilter_CurrentSkill(UnitDataPack pack, float value)
		{
			pack.currentSkillCharge = Mathf.Clamp(value,0,pack.maxSkillCharge);
			return pack.currentSkillCharge;
		}
		
		protected override float ApplyInputFilter_CurrentPower(UnitDataPack pack, float value)
		{
			// Power and speed are floored at 1, matching the floors in UnitData's getters.
			pack.currentPower = Mathf.Max(1,value);
			return pack.currentPower;
		}
		
		protected override float ApplyInputFilter_CurrentSpeed(UnitDataPack pack, float value)
		{
			pack.currentSpeed = Mathf.Max(1,value);
			return pack.currentSpeed;
		}
		
		protected override bool ApplyInputFilter_PlayerControl(UnitDataPack pack, bool value)
		{
			pack.playerControl = value;
			return pack.playerControl;
		}
	}

	/// <summary>
	/// Ignores incoming values for HP, power, speed, skill charge and control, and stores zero or
	/// false instead. Writes to max HP, max skill and the damage modifier fall through to the
	/// pass-through defaults.
	/// </summary>
	public class DeadInputFilter : ByPassFilter
	{
		public override FilterTypes MyType{ get { return FilterTypes.DeadInput;} } 
		
		//---Function to handle the inputs ----
		protected override float ApplyInputFilter_CurrentHP(UnitDataPack pack, float value)		{pack.currentHp = 0; return pack.currentHp;}
		protected override float ApplyInputFilter_CurrentPower(UnitDataPack pack, float value)	{pack.currentPower = 0; return pack.currentPower;}
		protected override float ApplyInputFilter_CurrentSpeed(UnitDataPack pack, float value)	{pack.currentSpeed = 0; return pack.currentSpeed;}
		protected override float ApplyInputFilter_CurrentSkill(UnitDataPack pack, float value)	{pack.currentSkillCharge = 0; return pack.currentSkillCharge;}
		protected override bool ApplyInputFilter_PlayerControl(UnitDataPack pack, bool value)	{pack.playerControl = false; return pack.playerControl;}
	}
	
	public class DeadOutputFilter : ByPassFilter
	{
		public override FilterTypes MyType{ get { return FilterTypes.DeadOutput;} } 
		
		//---Function to handle the output ----
		private UnitDataPack _workData = null;
		public override UnitDataPack ApplyOutputFilter(UnitDataPack pack) 
		{
			// _workData comes from Clone on the first call and goes through Copy with the incoming
			// pack on later calls. The same instance is returned every time, so a caller holding
			// an earlier result sees later values.
			if(_workData == null) _workData = UnitDataPack.Clone(pack);
			else UnitDataPack.Copy(_workData, pack);
			
			_workData.currentHp = 0;
			// Power and speed read as 1, not 0, matching the floor of 1 in UnitData's getters.
			_workData.currentPower = 1;
			_workData.currentSpeed = 1;
			_workData.currentSkillCharge = 0;
			
			_workData.playerControl = false;
			
			return _workData;
		}
	}
	
	public class ByPassFilter : BaseFilter
	{
		/// <summary>
		/// Base for filters that override only some hooks. It reports ByPass as its type, and each
		/// subclass replaces that.
		/// </summary>
		public override FilterTypes MyType{ get { return FilterTypes.ByPass;} }
	}
	
	public class CurseInputFilter : ByPassFilter
	{
		private float _multiplier = 0;
		
		public CurseInputFilter(float multiplier)
		{
			_multiplier = multiplier;
		}
		
		public override FilterTypes MyType{ get { return FilterTypes.CurseInput;} }
		
		//---Function to handle the inputs ----
		protected override float ApplyInputFilter_CurrentHP(UnitDataPack pack, float value)		
		{
			// A negative delta is damage, which is scaled and stored. With currentHp 100, a write
			// of 80 and multiplier 1.5, the delta is -20 and 70 is stored. Heals return the value
			// without storing it.
			float deltaDamage = (value - pack.currentHp);
			
			if(deltaDamage < 0)
			{
				pack.currentHp += deltaDamage * _multiplier;
				return pack.currentHp;
			}
		
			return value;
		}
	}
	
	public class CurseOutputFilter : BaseFilter
	{
		private float _multiplier = 0;
		private UnitDataPack _workData = null;
		
		
		public CurseOutputFilter(float multiplier)
		{
			_multiplier = multiplier;
		}
		
		public override FilterTypes MyType{ get { return FilterTypes.CurseOutput;} } 
		
		public override UnitDataPack ApplyOutputFilter(UnitDataPack pack) 
		{
			if(_workData == null)
			{
				_workData = UnitDataPack.Clone(pack);
			}
			
			// Copy runs on every call, including right after the first Clone. With modifier 1 and
			// multiplier 2, the returned pack reads 2.
			UnitDataPack.Copy(_workData, pack);
			_workData.currentDamageModifier *= _multiplier;
			
			return _workData;
		}
	
	}
	
	public class SpeedBoostFilter : ByPassFilter
	{
		private float _boostPercent;
		private UnitDataPack _workData = null;
		
		/// <summary>
		/// The parameterless constructor uses a factor of 1.25, so a speed of 8 reads as 10.
		/// </summary>
		public SpeedBoostFilter() : this(1.25f)
		{
		}
		
		public SpeedBoostFilter(float percent)
		{
			_boostPercent = percent;
		}
		
		public override FilterTypes MyType{ get { return FilterTypes.SpeedBoost;} } 
		
		public override UnitDataPack ApplyOutputFilter(UnitDataPack pack) 
		{
			if(_workData == null) _workData = UnitDataPack.Clone(pack);
			else UnitDataPack.Copy(_workData, pack);
			
			_workData.currentSpeed *= _boostPercent;
			
			return _workData;
		}
	}
	
	public class PowerBoostFilter : ByPassFilter
	{
		private float _boostPercent;
		private UnitDataPack _workData = null;
		
		/// <summary>
		/// Power is multiplied the same way: 20 reads as 25 with the default 1.25.
		/// </summary>
		public PowerBoostFilter() : this(1.25f)
		{
		}
		
		public PowerBoostFilter(float percent)
		{
			_boostPercent = percent;
		}
		
		public override FilterTypes MyType{ get { return FilterTypes.PowerBoost;} } 
		
		public override UnitDataPack ApplyOutputFilter(UnitDataPack pack) 
		{
			if(_workData == null) _workData = UnitDataPack.Clone(pack);
			else UnitDataPack.Copy(_workData, pack);
			
			_workData.currentPower *= _boostPercent;
			
			return _workData;
		}
	}
	
	public class HPBoostInputFilter : ByPassFilter
	{
		private float _boostPercent = 1;
		
		public HPBoostInputFilter(float percent)
		{
			_boostPercent = percent;
		}
		
		public override FilterTypes MyType{ get { return FilterTypes.HPInputBoost;} } 
		
		//---Function to handle the inputs ----
		protected override float ApplyInputFilter_CurrentHP(UnitDataPack pack, float value)
		{
			// Pairs with an HPBoostOutputFilter of the same percent. With percent 2, a write of
			// 150 stores 75, which reads back as 150.
			pack.currentHp = value / _boostPercent;
			return pack.currentHp;
		}
	}
	
	public class HPBoostOutputFilter : ByPassFilter
	{
		private float _boostPercent = 1;
		
		public HPBoostOutputFilter(float percent)
		{
			_boostPercent = percent;
		}
		
		public override FilterTypes MyType{ get { return FilterTypes.HPOutputBoost;} }
		
		UnitDataPack _workData = null;
		public override UnitDataPack ApplyOutputFilter(UnitDataPack pack) 
		{
			if(_workData == null) _workData = UnitDataPack.Clone(pack);
			else UnitDataPack.Copy(_workData, pack);
			
			// Current and max HP are both scaled, so a stored 75 of 100 reads as 150 of 200 with
			// percent 2, and the HP percentage is unchanged.
			_workData.currentHp *= _boostPercent;
			_workData.maxHp 	*= _boostPercent;
			
			return _workData;
		}
	}
}
