/*
 * Holds one tutorial step data record: a text key, order, step id, highlight code, image url and
 * version. HighlightType casts the highlight code to StepDataHighlight. TextModel uses the text
 * key to look up GameDataModelController.TutorialText, and it does that on every read with no
 * caching.
 */
using GameDataModel.EnumTypes;
using GameDataModel.JSON;
using GameDataModel.Metas;

namespace GameDataModel.Models
{
	public class GameTutorialStepDataModel : GameBaseModel
	{
		public GameTutorialStepDataModel(InterfaceJson data) : base(data)
		{
			// An absent key leaves an empty string, which TextModel still passes to the
			// TutorialText lookup.
			_keyText = data.Contains(MetaTutorialStepDataModel.meta_key_text) ? data.GetObject(MetaTutorialStepDataModel.meta_key_text).GetString : string.Empty;
			_dataOrder = data.Contains(MetaTutorialStepDataModel.meta_data_order) ? data.GetObject(MetaTutorialStepDataModel.meta_data_order).GetInt : 0;
			_version = data.Contains(MetaTutorialStepDataModel.meta_version) ? data.GetObject(MetaTutorialStepDataModel.meta_version).GetInt : 0;
			_stepId = data.Contains(MetaTutorialStepDataModel.meta_step_id) ? data.GetObject(MetaTutorialStepDataModel.meta_step_id).GetInt : 0;
			_highlight = data.Contains(MetaTutorialStepDataModel.meta_highlight) ? data.GetObject(MetaTutorialStepDataModel.meta_highlight).GetInt : 0;
			_imgUrl = data.Contains(MetaTutorialStepDataModel.meta_img_url) ? data.GetObject(MetaTutorialStepDataModel.meta_img_url).GetString : string.Empty;
		}

		private string _keyText;
		public string KeyText { get { return _keyText; } }

		private int _dataOrder;
		public int DataOrder { get { return _dataOrder; } }

		private int _version;
		public int Version { get { return _version; } }

		private int _stepId;
		public int StepId { get { return _stepId; } }

		private int _highlight;
		public int Highlight { get { return _highlight; } }

		private string _imgUrl;
		public string ImgUrl { get { return _imgUrl; } }

		/// <summary>
		/// This cast is unchecked, so a missing highlight key maps to the member for 0.
		/// </summary>
		public StepDataHighlight HighlightType { get { return  (StepDataHighlight)_highlight; } }
		/// <summary>
		/// The lookup runs on each access, so it reflects whatever TutorialText holds at that
		/// moment.
		/// </summary>
		public GameTutorialTextModel TextModel { get { return GameDataModelController.TutorialText[_keyText]; } }
	}
}
