using GameDataModel.JSON;
using GameDataModel.Metas;

namespace GameDataModel.Models
{
	/// <summary>
	/// What a player level gives: the experience it needs and the stamina and reserve limits. The
	/// record id is the level number.
	/// </summary>
	public class GameUserLevelModel : GameBaseModel
	{
		private int _maxStamina;
		private int _exp;
		private int _maxReserve;

		public GameUserLevelModel( InterfaceJson data ) : base( data )
		{
			_maxStamina = data.Contains( MetaUserLevelModel.meta_max_stamina ) ? data.GetObject( MetaUserLevelModel.meta_max_stamina ).GetInt : 0;
			_exp = data.Contains( MetaUserLevelModel.meta_exp ) ? data.GetObject( MetaUserLevelModel.meta_exp ).GetInt : 0;
			_maxReserve = data.Contains( MetaUserLevelModel.meta_max_reserve ) ? data.GetObject( MetaUserLevelModel.meta_max_reserve ).GetInt : 0;
		}

		public int MaxStamina { get { return _maxStamina; } }
		public int Exp { get { return _exp; } }
		public int MaxReserve { get { return _maxReserve; } }

		/// <summary>
		/// The number of characters the level lets the player keep; the level table holds no other
		/// limit, so it is the stored reserve.
		/// </summary>
		public int MaxReserveAvailable { get { return _maxReserve; } }
	}
}
