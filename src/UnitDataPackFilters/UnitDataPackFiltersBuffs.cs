/*
 * Adds flat stat bonuses on the read path. BuffFilter fills a reused working pack from the
 * incoming one and lets each subclass add its amount to one stat, power or speed. The amount
 * defaults to 10.
 */
using UnityEngine;

namespace UnitDataPackFilters
{
	public class PowerBuffFilter : BuffFilter
	{
		public PowerBuffFilter() : base(10){}
		public PowerBuffFilter(float amount) : base(amount){}
		
		public override FilterTypes MyType{ get { return FilterTypes.PowerBuff;} } 
		
		protected override void ApplyBuff(UnitDataPack pack)
		{
			// With the default amount, a power of 20 reads as 30. Buffs of the same type stack
			// only when AddBuff is called with removeTypeFirst set to false.
			pack.currentPower += amount;
		}
	}
	
	public class SpeedBuffFilter : BuffFilter
	{
		public SpeedBuffFilter() : base(10){}
		public SpeedBuffFilter(float amount) : base(amount){}
		
		public override FilterTypes MyType{ get { return FilterTypes.SpeedBuff;} } 
		
		protected override void ApplyBuff(UnitDataPack pack)
		{
			pack.currentSpeed += amount;
		}
	}
	
	public abstract class BuffFilter : ByPassFilter
	{
		public float amount;
		
		public BuffFilter() : this(10){}
		
		public BuffFilter(float amount)
		{
			this.amount = amount;
		}

		private UnitDataPack _workData = null;
		public override UnitDataPack ApplyOutputFilter(UnitDataPack pack) 
		{
			if(_workData == null) _workData = UnitDataPack.Clone(pack);
			else UnitDataPack.Copy(_workData, pack);
			
			ApplyBuff(_workData);
			
			return _workData;
		}
		
		protected abstract void ApplyBuff(UnitDataPack pack);
	}
}
