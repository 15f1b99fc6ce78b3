/*
 * Holds one region row, a localizable model with a prefab id, a next region id, a first zone id
 * and a version, and derives its dungeon layout from zone data. Dungeons gathers the dungeons of
 * every zone in this region once and caches the list. The two dungeon sequence maps are built from
 * that list on the first read of either one. Other navigation properties look their ids up in
 * GameDataModelController tables on each read.
 */
using UnityEngine;
using System.Collections.Generic;
using GameDataModel;
using GameDataModel.Metas;
using GameDataModel.JSON;

namespace GameDataModel.Models{
	public class GameRegionModel : GameBaseLocalizationModel
	{
		private string _prefabId;
		private int _nextRegionId;
		private int _version;
		private int _firstZoneId;

		/// <summary>
		/// Both maps are built together by generateDungeonSecuenceDicts and stay null until either
		/// property is first read.
		/// </summary>
		private Dictionary<int,int> _nextDungeonDict;
		private Dictionary<int,int> _prevDungeonDict;

		private List<GameDungeonModel> _regionDungeons;

		public GameRegionModel (InterfaceJson data) : base (data)
		{
			_prefabId 		= data.Contains (MetaRegionModel.meta_prefab_id) 		? (data.GetObject (MetaRegionModel.meta_prefab_id).GetString)		: string.Empty;
			_nextRegionId 	= data.Contains (MetaRegionModel.meta_next_region_id)	? (data.GetObject (MetaRegionModel.meta_next_region_id).GetInt)		: 0;
			_version 		= data.Contains (MetaRegionModel.meta_version) 			? (data.GetObject (MetaRegionModel.meta_version).GetInt) 			: 0;
			_firstZoneId 	= data.Contains (MetaRegionModel.meta_first_zone_id)	? (data.GetObject (MetaRegionModel.meta_first_zone_id).GetInt)		: 0;
		}

		public string PrefabId {
			get { return _prefabId; }
		}

		public int NextRegionId {
			get { return _nextRegionId; }
		}

		public int Version {
			get { return _version; }
		}

		public int FirstZoneId {
			get { return _firstZoneId; }
		}

		public GameRegionModel NextRegion {
			get {
				// A region whose next id is its own id is treated as the last one and yields null.
				// A missing key leaves 0, which is still looked up as an id.
				if( _nextRegionId == _int_id ) return null;
				else return GameDataModelController.Region.GetModel( _nextRegionId ); 
			}
		}

		public GameZoneModel FirstZone {
			get { return GameDataModelController.Zone.GetModel( _firstZoneId ); }
		}

		public Dictionary<int,int> PreviousDungeonDict{
			get{
				generateDungeonSecuenceDicts();
				return _prevDungeonDict;
			}
		}

		public Dictionary<int,int> NextDungeonDict{
			get{
				generateDungeonSecuenceDicts();
				return _nextDungeonDict;
			}
		}

		public List<GameDungeonModel> Dungeons{
			get{
				if(_regionDungeons == null){
					_regionDungeons = new List<GameDungeonModel>();
					// Zones are fetched with the inherited _id, and their dungeons are appended in
					// the order the zone list returns them. The cache reflects the zone data as it
					// was at the first read.
					List<GameZoneModel> _zoneList = GameDataModelController.Zone.GetAllModelsByRegion( _id ) ;
					for( int i = 0, l = _zoneList.Count; i < l; i++ )
					{
						_regionDungeons.AddRange(_zoneList[i].Dungeons );
					}
				}
				return _regionDungeons;
			}
		}

		private void generateDungeonSecuenceDicts()
		{
			// Runs once: later calls find both maps filled and return without rebuilding.
			if(_prevDungeonDict == null || _nextDungeonDict == null){
				_prevDungeonDict = new Dictionary<int, int>();
				_nextDungeonDict = new Dictionary<int, int>();

				foreach (GameDungeonModel _mod in Dungeons) {
					// Dictionary.Add throws on a repeated key, so every dungeon in the region
					// needs a distinct NextDungeonId and a distinct intId. Example: dungeons 10
					// and 11 with next ids 11 and 12 give previous {11:10, 12:11} and next {10:11,
					// 11:12}.
					_prevDungeonDict.Add( _mod.NextDungeonId, _mod.intId );
					_nextDungeonDict.Add(_mod.intId, _mod.NextDungeonId);
				}
			}
		}

		/// <summary>
		/// Returns a Prefab that it's saved in the database
		/// </summary>
		/// <value>The prefab.</value>
		public GamePrefabModel Prefab {
			get
			{
				// Only a null id returns early. A missing key leaves an empty string, which still
				// goes to the lookup.
				if (_prefabId == null)
				{
					return null;
				}
				
				return GameDataModelController.Prefab.GetModel(_prefabId);
			}
		}

	}
}
