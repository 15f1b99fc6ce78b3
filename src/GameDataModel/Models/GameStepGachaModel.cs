/*
 * Maps one step-gacha record into read-only values: a reset flag, a base gacha id, a buy count
 * before the next step, a step group id, a step order and a version. A missing key falls back to
 * false or 0. The class does no lookup and no ordering of steps itself; it only stores what the
 * data holds.
 */
using GameDataModel.JSON;
using GameDataModel.Metas;

namespace GameDataModel.Models
{
	public class GameStepGachaModel : GameBaseModel
	{
		public GameStepGachaModel(InterfaceJson data) : base(data)
		{
			// Defaults to false, so a record without this key reads as not resetting.
			_reset = data.Contains(MetaStepGachaModel.meta_reset) ? data.GetObject(MetaStepGachaModel.meta_reset).GetBoolean : false;
			_baseGachaId = data.Contains(MetaStepGachaModel.meta_base_gacha_id) ? data.GetObject(MetaStepGachaModel.meta_base_gacha_id).GetInt : 0;
			// The value is stored as given, with no range check, so 0 or a negative number passes
			// through unchanged.
			_buyTimesBeforeNextStep = data.Contains(MetaStepGachaModel.meta_buy_times_before_next_step) ? data.GetObject(MetaStepGachaModel.meta_buy_times_before_next_step).GetInt : 0;
			_stepGroupId = data.Contains(MetaStepGachaModel.meta_step_group_id) ? data.GetObject(MetaStepGachaModel.meta_step_group_id).GetInt : 0;
			// Step order is only kept here; nothing in this class sorts or compares steps by it.
			_stepOrder = data.Contains(MetaStepGachaModel.meta_step_order) ? data.GetObject(MetaStepGachaModel.meta_step_order).GetInt : 0;
			_version = data.Contains(MetaStepGachaModel.meta_version) ? data.GetObject(MetaStepGachaModel.meta_version).GetInt : 0;
		}

		private bool _reset;
		public bool Reset { get { return _reset; } }

		private int _baseGachaId;
		public int BaseGachaId { get { return _baseGachaId; } }

		private int _buyTimesBeforeNextStep;
		public int BuyTimesBeforeNextStep { get { return _buyTimesBeforeNextStep; } }

		private int _stepGroupId;
		public int StepGroupId { get { return _stepGroupId; } }

		private int _stepOrder;
		public int StepOrder { get { return _stepOrder; } }

		private int _version;
		public int Version { get { return _version; } }
	}
}
