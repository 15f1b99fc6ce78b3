/*
 * Holds a dungeon's version, image number and next-dungeon id, read from JSON with 0 for missing
 * keys. Other values are worked out from controller tables on each read: its events by dungeon id,
 * the previous dungeon through the event point, zone and region chain, and completion by polling
 * every event's IsCompleted.
 */
using System;
using System.Collections.Generic;
using GameDataModel.JSON;
using GameDataModel.Metas;
using BridaFen.Common.Singleton;

namespace GameDataModel.Models
{
	public class GameDungeonModel : GameBaseModel
	{
		private int _version;
		private int _img;
		private int _nextDungeonId;

		public GameDungeonModel( InterfaceJson data ) : base( data )
		{
			_version = data.Contains( MetaDungeonModel.meta_version ) ? data.GetObject( MetaDungeonModel.meta_version ).GetInt : 0;
			_img = data.Contains( MetaDungeonModel.meta_img ) ? data.GetObject( MetaDungeonModel.meta_img ).GetInt : 0;
			_nextDungeonId = data.Contains( MetaDungeonModel.meta_next_dungeon_id ) ? data.GetObject( MetaDungeonModel.meta_next_dungeon_id ).GetInt : 0;
		}
		
		public int Version { get { return _version; } }
		public int Img { get { return _img; } }
		public int NextDungeonId { get { return _nextDungeonId; } }
		
		public List<GameDungeonEventModel> Events { get { return GameDataModelController.DungeonEvent.GetAllModelsByDungeonID( Id ); } }

		/// <summary>
		/// Follows three lookups in a row: the event point stored under this dungeon's Id gives a
		/// zone, the zone gives a region, and the region's PreviousDungeonDict is keyed by intId.
		/// It returns 0 when that dictionary has no entry for this dungeon.
		/// </summary>
		public int PrevDungeonID
		{
			get
			{
				int zoneId = GameDataModelController.EventPoint[ Id ].ZoneId;
				int regionId = GameDataModelController.Zone[ zoneId ].RegionId;
				if( GameDataModelController.Region[ regionId ].PreviousDungeonDict.ContainsKey( intId ) )
					return GameDataModelController.Region[ regionId ].PreviousDungeonDict[ intId ];

				return 0;
			}
		}
		
		/// <summary>
		/// Counts the completed events and compares the count with Events.Count. Events is fetched
		/// again for the comparison. With 3 events of which 2 are done, 2 != 3, so the result is
		/// false. A dungeon with no events gives 0 == 0, which is true.
		/// </summary>
		public bool IsCompleted
		{
			get
			{
				int dungeonEventCompletedCount = 0;
				
				foreach( GameDungeonEventModel eventModel in Events )
				{
					if( eventModel.IsCompleted )
						dungeonEventCompletedCount++;
				}
				
				if ( dungeonEventCompletedCount == Events.Count )
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}
	}
}
