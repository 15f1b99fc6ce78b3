using System.Collections.Generic;
using GameDataModel.JSON;
using GameDataModel.Metas;

namespace GameDataModel.Models
{
	/// <summary>
	/// A zone of a region's map, holding event points; a dungeon shares its id with the event point
	/// that opens it.
	/// </summary>
	public class GameZoneModel : GameBaseModel
	{
		private bool _isEnabled;
		private int _regionId;

		public GameZoneModel( InterfaceJson data ) : base( data )
		{
			// A missing flag reads as disabled.
			_isEnabled = data.Contains( MetaZoneModel.meta_is_enabled ) ? data.GetObject( MetaZoneModel.meta_is_enabled ).GetBoolean : false;
			_regionId = data.Contains( MetaZoneModel.meta_region_id ) ? data.GetObject( MetaZoneModel.meta_region_id ).GetInt : 0;
		}

		public bool IsEnabled { get { return _isEnabled; } }
		public int RegionId { get { return _regionId; } }

		/// <summary>
		/// The dungeons of this zone in event point order: each event point of the zone that has a
		/// dungeon of the same id. Built again on every read.
		/// </summary>
		public List<GameDungeonModel> Dungeons
		{
			get
			{
				List<GameDungeonModel> dungeons = new List<GameDungeonModel>();
				List<GameEventPointModel> eventPoints = GameDataModelController.EventPoint.GetAllModelsByZone( _id );
				for( int i = 0; i < eventPoints.Count; i++ )
				{
					if( GameDataModelController.Dungeon.ExistModel( eventPoints[i].Id ) )
					{
						dungeons.Add( GameDataModelController.Dungeon.GetModel( eventPoints[i].Id ) );
					}
				}
				return dungeons;
			}
		}
	}
}
