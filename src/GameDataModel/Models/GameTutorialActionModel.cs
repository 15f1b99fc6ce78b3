/*
 * Holds one tutorial action record: step id, total, type code and version, each 0 when absent.
 * ActionType casts the type code to Tutorial.UserActionEventType without checking it.
 */
using GameDataModel.JSON;
using GameDataModel.Metas;

namespace GameDataModel.Models
{
	public class GameTutorialActionModel : GameBaseModel
	{
		public GameTutorialActionModel(InterfaceJson data) : base(data)
		{
			_stepId = data.Contains(MetaTutorialActionModel.meta_step_id) ? data.GetObject(MetaTutorialActionModel.meta_step_id).GetInt : 0;
			_total = data.Contains(MetaTutorialActionModel.meta_total) ? data.GetObject(MetaTutorialActionModel.meta_total).GetInt : 0;
			_type = data.Contains(MetaTutorialActionModel.meta_type) ? data.GetObject(MetaTutorialActionModel.meta_type).GetInt : 0;
			_version = data.Contains(MetaTutorialActionModel.meta_version) ? data.GetObject(MetaTutorialActionModel.meta_version).GetInt : 0;
		}

		private int _stepId;
		public int StepId { get { return _stepId; } }

		private int _total;
		public int Total { get { return _total; } }

		private int _type;
		public int Type { get { return _type; } }

		private int _version;
		public int Version { get { return _version; } }

		/// <summary>
		/// A missing type key gives the enum member for 0, and an unknown code is returned as its
		/// bare number.
		/// </summary>
		public Tutorial.UserActionEventType ActionType { get { return (Tutorial.UserActionEventType)_type; } }
	}
}
