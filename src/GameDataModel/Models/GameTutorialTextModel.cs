using GameDataModel.JSON;
using GameDataModel.Metas;

namespace GameDataModel.Models
{
	/// <summary>
	/// Title of a tutorial dialog text; the record id is the text's localization key.
	/// </summary>
	public class GameTutorialTextModel : GameBaseModel
	{
		public GameTutorialTextModel(InterfaceJson data) : base(data)
		{
			_title = data.Contains(MetaTutorialTextModel.meta_title) ? data.GetObject(MetaTutorialTextModel.meta_title).GetString : string.Empty;
		}

		private string _title;
		public string Title { get { return _title; } }
	}
}
