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
		private int _firstEventPointId;
		private bool _isEnabled;
		private int _version;
		private int _regionId;

		public GameZoneModel( InterfaceJson data ) : base( data )
		{
			_firstEventPointId = data.Contains( MetaZoneModel.meta_first_event_point_id ) ? data.GetObject( MetaZoneModel.meta_first_event_point_id ).GetInt : 0;
			// A missing flag reads as disabled.
			_isEnabled = data.Contains( MetaZoneModel.meta_is_enabled ) ? data.GetObject( MetaZoneModel.meta_is_enabled ).GetBoolean : false;
			_version = data.Contains( MetaZoneModel.meta_version ) ? data.GetObject( MetaZoneModel.meta_version ).GetInt : 0;
			_regionId = data.Contains( MetaZoneModel.meta_region_id ) ? data.GetObject( MetaZoneModel.meta_region_id ).GetInt : 0;
		}

		public int FirstEventPointId { get { return _firstEventPointId; } }
		public bool IsEnabled { get { return _isEnabled; } }
		public int Version { get { return _version; } }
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
