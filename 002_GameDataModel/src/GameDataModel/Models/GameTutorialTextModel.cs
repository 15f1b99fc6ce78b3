using GameDataModel.JSON;
using GameDataModel.Metas;

namespace GameDataModel.Models
{
	/// <summary>
	/// Title and portrait of a tutorial dialog text; the record id is the text's localization key.
	/// </summary>
	public class GameTutorialTextModel : GameBaseModel
	{
		public GameTutorialTextModel(InterfaceJson data) : base(data)
		{
			_portraitId = data.Contains(MetaTutorialTextModel.meta_portrait_id) ? data.GetObject(MetaTutorialTextModel.meta_portrait_id).GetInt : 0;
			_version = data.Contains(MetaTutorialTextModel.meta_version) ? data.GetObject(MetaTutorialTextModel.meta_version).GetInt : 0;
			_title = data.Contains(MetaTutorialTextModel.meta_title) ? data.GetObject(MetaTutorialTextModel.meta_title).GetString : string.Empty;
		}

		private int _portraitId;
		public int PortraitId { get { return _portraitId; } }

		private int _version;
		public int Version { get { return _version; } }

		private string _title;
		public string Title { get { return _title; } }
	}
}
