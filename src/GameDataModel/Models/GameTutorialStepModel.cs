using System.Collections.Generic;
using GameDataModel.JSON;
using GameDataModel.Metas;

namespace GameDataModel.Models
{
	/// <summary>
	/// A tutorial step. Its id is the step's TutorialStepType value; the actions it waits for and
	/// the dialog entries it shows are the records that carry this id as their step id.
	/// </summary>
	public class GameTutorialStepModel : GameBaseModel
	{
		public GameTutorialStepModel(InterfaceJson data) : base(data)
		{
			_save = data.Contains(MetaTutorialStepModel.meta_save) ? data.GetObject(MetaTutorialStepModel.meta_save).GetBoolean : false;
			_groupId = data.Contains(MetaTutorialStepModel.meta_group_id) ? data.GetObject(MetaTutorialStepModel.meta_group_id).GetInt : 0;
			_setId = data.Contains(MetaTutorialStepModel.meta_set_id) ? data.GetObject(MetaTutorialStepModel.meta_set_id).GetInt : 0;
		}

		private bool _save;
		public bool Save { get { return _save; } }

		private int _groupId;
		public int GroupId { get { return _groupId; } }

		private int _setId;
		public int SetId { get { return _setId; } }

		public Tutorial.TutorialStepType Type { get { return (Tutorial.TutorialStepType)_int_id; } }
		public List<GameTutorialActionModel> Actions { get { return GameDataModelController.TutorialAction.GetAllModelsByStepId(_int_id); } }
		public List<GameTutorialStepDataModel> Data { get { return GameDataModelController.TutorialStepData.GetAllModelsByStepId(_int_id); } }
	}
}
