using GameDataModel.JSON;
using GameDataModel.Metas;

namespace GameDataModel.Models
{
	/// <summary>
	/// Base of every definition record: the record's id, kept as the text read from the data and as
	/// its number. A record without an id cannot be built.
	/// </summary>
	public abstract class GameBaseModel
	{
		protected string _id;
		protected int _int_id;

		protected GameBaseModel(InterfaceJson data)
		{
			_id = data.GetObject(MetaBaseDefinition.meta_id).ToString();
			// Text ids such as localization keys have no number and keep 0.
			int.TryParse(_id, out _int_id);
		}

		public string Id { get { return _id; } }
		public int intId { get { return _int_id; } }
	}
}
