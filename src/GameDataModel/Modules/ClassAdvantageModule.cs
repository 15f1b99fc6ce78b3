using GameDataModel.JSON;
using GameDataModel.Metas;
using GameDataModel.Models;
using GameDataModel.EnumTypes;

namespace GameDataModel.Modules
{
	/// <summary>
	/// Class advantage records, one per attacking class with that class's value as id: the class it
	/// beats (with its bonus) and the class it loses to (with its penalty).
	/// </summary>
	public class ClassAdvantageModule : DataModuleController<GameClassAdvantageModel,MetaClassAdvantageModel>{

		protected override GameClassAdvantageModel makeStandarModel(InterfaceJson data) {
			return new GameClassAdvantageModel(data);
		}

		/// <summary>
		/// Stronger when the source beats the target, Weaker when it loses to it, otherwise None
		/// (also for a class with no record, such as None).
		/// </summary>
		public RPSType GetRPSType(UnitConstants.UnitClass source, UnitConstants.UnitClass target){
			GameClassAdvantageModel advantage = GetModel((int)source);
			if(advantage == null){
				return RPSType.None;
			}
			if(advantage.AdvantageTargetUnitClass == target){
				return RPSType.Stronger;
			}
			if(advantage.DisadvantageTargetUnitClass == target){
				return RPSType.Weaker;
			}
			return RPSType.None;
		}

		/// <summary>
		/// The factor added to 1 on damage: the bonus when stronger, minus the penalty when weaker,
		/// e.g. a bonus of 25 gives 0.25 and a penalty of 25 gives -0.25.
		/// </summary>
		public float GetBonusFactor(UnitConstants.UnitClass source, UnitConstants.UnitClass target){
			switch(GetRPSType(source, target)){
			case RPSType.Stronger: return GetModel((int)source).BonusPercent;
			case RPSType.Weaker: return -GetModel((int)source).PenaltyPercent;
			default: return 0f;
			}
		}
	}
}
