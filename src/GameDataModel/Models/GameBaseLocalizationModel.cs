using GameDataModel.JSON;
using GameDataModel.Metas;

namespace GameDataModel.Models
{
	/// <summary>
	/// Record with a localized name and description: the data holds the localization keys, and the
	/// texts are looked up in the current language on every read.
	/// </summary>
	public abstract class GameBaseLocalizationModel : GameBaseModel
	{
		private string _keyName;
		private string _keyDescription;

		protected GameBaseLocalizationModel(InterfaceJson data) : base(data)
		{
			_keyName = data.Contains(MetaBaseLocalizationModel.meta_key_name) ? data.GetObject(MetaBaseLocalizationModel.meta_key_name).GetString : string.Empty;
			_keyDescription = data.Contains(MetaBaseLocalizationModel.meta_key_description) ? data.GetObject(MetaBaseLocalizationModel.meta_key_description).GetString : string.Empty;
		}

		public string KeyName { get { return _keyName; } }

		public string Name { get { return LocalizationManager.instance.Get(_keyName); } }
		public string Description { get { return LocalizationManager.instance.Get(_keyDescription); } }
	}
}
